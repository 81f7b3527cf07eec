// Stand-in for the ad service: AdManager (shows no ad, records what was asked), AdSetting (web-view banner
// settings) and Crypt. Crypt.Encrypt here is plain Base64 of the UTF-8 text (reversible, not a cipher).
// BannerHide with an empty name hides every banner (Ending asks it so when the game ends).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class AdManager : Singleton<AdManager>
{
	// stand-in: false unless a test sets it
	public static bool IsAd { get; set; }

	public static float WebDpiRatio { get { return 1f; } }

	// stand-in setter: the start gives the ad camera
	public Camera AdCamera { get; set; }

	// stand-in: every call as "Method" or "Method:name", in order; and the banner names now shown
	public readonly List<string> Calls = new List<string>();
	public readonly HashSet<string> Banners = new HashSet<string>();

	public void GoodAdShow() { Calls.Add("GoodAdShow"); }

	public void BannerShow(string name)
	{
		Calls.Add("BannerShow:" + name);
		Banners.Add(name);
	}

	public void BannerHide(string name)
	{
		Calls.Add("BannerHide:" + name);
		if (string.IsNullOrEmpty(name)) Banners.Clear();
		else Banners.Remove(name);
	}

	public void InterstitialShow() { Calls.Add("InterstitialShow"); }
	public void RectangleShow() { Calls.Add("RectangleShow"); }
	public void RectangleShow(string name) { Calls.Add("RectangleShow:" + name); }
	public void RectangleHide() { Calls.Add("RectangleHide"); }
	public void NendRectShow() { Calls.Add("NendRectShow"); }
	public void NendRectHide() { Calls.Add("NendRectHide"); }
}

public static class AdSetting
{
	public static class WebView
	{
		public enum Gravity
		{
			TOP,
			BOTTOM
		}

		[Serializable]
		public class BannerList
		{
			public Gravity gravity;
			public bool automaticDisplay;
			// stand-in: the banner type as the ad server names it
			public string type = string.Empty;

			public string TypeToString { get { return type; } }
		}
	}
}

public static class Crypt
{
	public static string Encrypt(string text)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}
}
