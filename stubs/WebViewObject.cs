// Stand-in for the web-view plugin's WebViewObject: shows and loads nothing, records the URL, margins and visibility.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	// stand-in: what was asked
	public string Url { get; private set; }
	public int Left { get; private set; }
	public int Top { get; private set; }
	public int Right { get; private set; }
	public int Bottom { get; private set; }
	public bool Visible { get; private set; }

	public void Init(Action<string> cb)
	{
	}

	public void LoadURL(string url)
	{
		Url = url;
	}

	public void LoadURLWithData(string url)
	{
		Url = url;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}

	public void SetVisibility(bool v)
	{
		Visible = v;
	}
}
