/*
 * Downloads a settings XML at most once per updateRag window and copies each setting node into
 * PlayerPrefs under fixed keys, where other code can read them without network access. The fetch
 * runs in Awake, so it happens before Start on objects in the same scene. When the download or
 * parsing fails, LoadFaild writes fixed default values under most of the same keys. The last fetch
 * time is kept in PlayerPrefs under "getSettingXmlTime", so the window also applies across app
 * launches.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Text;


/// <summary>
/// Xml制御クラス
/// </summary>
public class LoadXml : MonoBehaviour
{
	/// <summary>
	/// XMLファイルパス
	/// </summary>
	private string XMLFilePath;

	/// <summary>
	/// 動画広告表示
	/// </summary>
	private string adEnable;

	/// <summary>
	/// バナー使用
	/// </summary>
	private string bannermode;

	/// <summary>
	/// バナーの大きい奴使用
	/// </summary>
	private string bigbannermode;

	/// <summary>
	/// 壁紙モードAPI
	/// </summary>
	private string wallmode;


	/// <summary>
	/// Minutes added to the current time before comparing with the last fetch; with -1, a fetch
	/// happens only when the stored time is more than one minute old.
	/// </summary>
	public int updateRag = -1;

	private int actadRate;
	private int interstitialRate;

	/// <summary>
	/// Xmlテキスト
	/// </summary>
	private XmlDocument doc;

	/// <summary>
	/// Xmlノードリストテキスト
	/// </summary>
	private XmlNodeList nodeListtext;

	/// <summary>
	/// 初期化処理
	/// </summary>
	void Awake(){
		doc = new XmlDocument();
		doc.XmlResolver = null;

		LoadingXml();
	}

	/// <summary>
	/// XMLロード
	/// </summary>
	void LoadingXml ()
	{
		// The request address is a fixed base and script name plus a version query parameter.
		StringBuilder buf = new StringBuilder();
		
		buf.Append("https://settings.example/app/");
		buf.Append("init_and.php");
		buf.Append("?version=");
		buf.Append("103");

		XMLFilePath = buf.ToString();

		Debug.Log ("XMLFilePath------------>" + XMLFilePath);

		Debug.Log("LoadXml:" + XMLFilePath);
		
		Debug.Log ("LoadXml:before_15min=" + DateTime.Now.AddMinutes (-1.0).ToString ());
		Debug.Log ("LoadXml:before_15min=" + DateTime.Now.ToString ());
		Debug.Log ("LoadXml:prefsdate=" + DateTime.Parse (PlayerPrefs.GetString ("getSettingXmlTime", "01/01/2000 00:00:00")));
		Debug.Log ("compeaaaaaaaaaa=" + DateTime.Compare (DateTime.Now.AddMinutes (updateRag), DateTime.Parse (PlayerPrefs.GetString ("getSettingXmlTime", "01/01/2000 00:00:00"))));
		// With the stored time 10:00:30, at 10:01:00 the shifted time 10:00:00 is earlier, so the
		// fetch is skipped; at 10:02:00 it proceeds. The 2000 default makes a first launch always
		// fetch.
		if (DateTime.Compare (DateTime.Now.AddMinutes (updateRag), DateTime.Parse (PlayerPrefs.GetString ("getSettingXmlTime", "01/01/2000 00:00:00"))) < 0) {
			Debug.Log(" LoadXml:dont update");		
			return;
		} else {
			Debug.Log("LoadXml:start update");
						// The timestamp is saved before the download, so a fetch that then fails
						// still starts a new window.
						PlayerPrefs.SetString ("getSettingXmlTime", DateTime.Now.ToString ());
		}

		// Any exception here, from the download or from reading a node, goes to LoadFaild; keys
		// already written earlier in this block keep their downloaded values.
		try
		{
			doc.Load(XMLFilePath);
			
			// 動画広告表示
			nodeListtext = doc.SelectNodes("settings/adenable");

			Debug.Log("adEnable=" + nodeListtext[0].InnerText);
			if (nodeListtext[0].InnerText != null)
			{
				PlayerPrefs.SetString("adEnable", nodeListtext[0].InnerText);
			}
			
			// バナー使用
			nodeListtext = doc.SelectNodes("settings/bannermode");
			Debug.Log("bannermode=" + nodeListtext[0].InnerText);
			if(nodeListtext[0].InnerText != null){
				PlayerPrefs.SetString("BannerMode", nodeListtext[0].InnerText);
			}
			
			nodeListtext = doc.SelectNodes("settings/iconadmode");
			Debug.Log("iconadmode=" + nodeListtext[0].InnerText);
			if(nodeListtext[0].InnerText != null){
				PlayerPrefs.SetString("IconadMode", nodeListtext[0].InnerText);
			}
			
			// バナーの大きい奴使用
			nodeListtext = doc.SelectNodes("settings/bigbannermode");
			Debug.Log("bigbannermode=" + nodeListtext[0].InnerText);
			if(nodeListtext[0].InnerText != null){
				PlayerPrefs.SetString("BigBannerMode", nodeListtext[0].InnerText);
			}
			
			// 壁紙モードAPI
			nodeListtext = doc.SelectNodes("settings/wallmode");
			Debug.Log("wallmode=" + nodeListtext[0].InnerText);
			if(nodeListtext[0].InnerText != null){
				PlayerPrefs.SetString("WallMode", nodeListtext[0].InnerText);
			}
			
			// アクティブパッケージ
			nodeListtext = doc.SelectNodes("settings/actadpackage");
			Debug.Log("actadPackage=" + nodeListtext[0].InnerText);
			PlayerPrefs.SetString("actadPackage", nodeListtext[0].InnerText);
			
			// 内部インセンRATE
			nodeListtext = doc.SelectNodes("settings/actadrate");
			Debug.Log("actadRate=" + nodeListtext[0].InnerText);
			// Stores the value only when it parses as an integer, so a non-numeric node leaves the
			// previous actadRate entry unchanged.
			if(int.TryParse(nodeListtext[0].InnerText, out actadRate)){
				PlayerPrefs.SetInt("actadRate", actadRate);
			}
			
			// インタステ判別
			nodeListtext = doc.SelectNodes("settings/interstitialmode");	//	iMobile or Fluct
			PlayerPrefs.SetString("Interstitialmode", nodeListtext[0].InnerText);
			Debug.Log("Interstitialmode=" + PlayerPrefs.GetString("Interstitialmode" , "imobile"));
			
			// インタステのチェック
			nodeListtext = doc.SelectNodes("settings/show_interstitial_rate_menu");
			if (int.TryParse (nodeListtext [0].InnerText, out interstitialRate)) {
				PlayerPrefs.SetInt ("show_interstitial_rate_menu", interstitialRate);
			}

			Debug.Log ("show_interstitial_rate_menu=" + PlayerPrefs.GetInt ("show_interstitial_rate_menu" , 0 ));
			
			// ツールアイコンの出力
			nodeListtext = doc.SelectNodes("settings/toolpos");
			
			// interstitialRate is reused here only as the parse target for the ToolPos value.
			if (int.TryParse (nodeListtext [0].InnerText, out interstitialRate)) {
				PlayerPrefs.SetInt ("ToolPos", interstitialRate);
			}

			Debug.Log ("toolpos=" + PlayerPrefs.GetInt ("ToolPos" ,0));
			
			// レビュー
			nodeListtext = doc.SelectNodes("settings/reviewurl");	//	reviewurl
			PlayerPrefs.SetString("reviewurl", nodeListtext[0].InnerText);
			Debug.Log("reviewurl=" + PlayerPrefs.GetString("reviewurl" , "reviewurl->Err"));
		
		
		} 
		catch (IOException) 
		{
			LoadFaild();
		}
		catch (Exception)
		{
			LoadFaild ();
		}
	}
	
	/// <summary>
	/// Unlike LoadingXml it has no try block, so it needs doc to already hold a loaded document,
	/// and a missing node throws to the caller; a non-numeric rate stores 0.
	/// </summary>
	void GameSettings(){
		
		//内部インセン率
		int coin_rate = 0;
		nodeListtext = doc.SelectNodes("settings/actadratemenu");
		int.TryParse(nodeListtext[0].InnerText, out coin_rate);
		PlayerPrefs.SetInt("actadratemenu", coin_rate);
		Debug.Log("actadratemenu=" + PlayerPrefs.GetInt("actadratemenu" , 0));
		
		//ギフトコイン
		nodeListtext = doc.SelectNodes("settings/GiftCoin");
		//	0,5
		PlayerPrefs.SetString("GiftCoin", nodeListtext[0].InnerText);
		Debug.Log("GiftCoin=" + PlayerPrefs.GetString("GiftCoin" , "0"));
		
	}
	
	/// <summary>
	/// Overwrites the ad-related keys with fixed defaults on every failure and adds some keys the
	/// download never sets (interinterval, close_delay_time, tweetcoin, BannerPos). It sets
	/// reviewurl only when absent, so a review address from an earlier successful fetch survives.
	/// </summary>
	void LoadFaild()
	{
		Debug.LogError("LoadXML Error");
		PlayerPrefs.SetInt("actadRate", 0);
		PlayerPrefs.SetString("adEnable", "adon");
		PlayerPrefs.SetString("BannerMode", "nend");
		PlayerPrefs.SetString("WallMode", "adcrops");
		PlayerPrefs.SetString("BigBannerMode", "nend");
		PlayerPrefs.SetString("actadPackage", "com.app.supp.aaaaaaa");
		PlayerPrefs.SetString("IconadMode", "nend");
		PlayerPrefs.SetInt("interinterval", 5);
		PlayerPrefs.SetString("Interstitialmode", "imobile");

		string url = string.Empty;
		url = "https://play.google.com/store/apps/developer?id=ExampleDeveloper";

		if(!PlayerPrefs.HasKey("reviewurl")){
			PlayerPrefs.SetString("reviewurl", url);
		}

		PlayerPrefs.SetFloat("close_delay_time", 1.2f);
		PlayerPrefs.SetInt("tweetcoin", 0);

		PlayerPrefs.SetString("BannerPos", "footer");
		PlayerPrefs.SetInt("actadratemenu", 5);
	}
}
