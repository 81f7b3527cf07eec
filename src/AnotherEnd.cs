/*
 * Plays an ending scene. On start it writes two PlayerPrefs entries, finds its scene objects by
 * name and fades the full-screen cover out. Once the fade ends it runs a timed sequence: the logo
 * and character fade in, three caption texts change 3.5 seconds apart, and a home button fades in.
 * In parallel, a clear record is posted as a form to a game server. SceneChange fades the cover
 * back in, shows the announcement label and loads the Title scene two seconds later.
 */
using UnityEngine;
using System.Collections;

public class AnotherEnd : MonoBehaviour {
	UISprite	BtnHome;
	UISprite	FadeAnime;
	tk2dSprite	Logo;
	tk2dSprite	Alice;
	GameObject	Words;
	UILabel		AnnouncementText;


	// Use this for initialization
	void Start () {
		PlayerPrefs.SetString("PlayName","Third");
		PlayerPrefs.SetString("ThirdFirst",string.Empty);
		// Each object is looked up by name, so each must exist and be active at Start, or
		// GetComponent is called on null and throws.
		BtnHome = GameObject.Find("BtnHome").GetComponent<UISprite>();
		FadeAnime = GameObject.Find("FadeAnime").GetComponent<UISprite>();
		Logo = GameObject.Find("Logo").GetComponent<tk2dSprite>();
		Alice = GameObject.Find("Alice").GetComponent<tk2dSprite>();
		Words = GameObject.Find("Words");
		// Words stays hidden until the logo fade completes and its callback turns it back on.
		Words.SetActive(false);
		AnnouncementText = GameObject.Find("AnnouncementText").GetComponent<UILabel>();
		// The cover's collider stays enabled until the cover is fully transparent, and only then
		// does the main sequence start.
		StartCoroutine(UIGoAlpha0(FadeAnime,1f,()=>{
			FadeAnime.gameObject.GetComponent<Collider>().enabled = false;
			StartCoroutine(Start_());
		}
		));
		StartCoroutine("logToServer");
	}

	IEnumerator Start_(){
		StartCoroutine(GoAlpha255(Logo,1f,()=>{
			Words.SetActive(true);
		}));
		StartCoroutine(GoAlpha255(Alice,1f,()=>{}));

		// WordsText is looked up only after this wait because GameObject.Find skips inactive
		// objects. The logo fade takes about 2 s (see UIGoAlpha255), so Words is active again by
		// then.
		yield return new WaitForSeconds(3.5f);

		UILabel WordsText = GameObject.Find("WordsText").GetComponent<UILabel>();
		WordsText.text = "人々にまつり上げられ\n不思議の国の女王となりました。";

		yield return new WaitForSeconds(3.5f);

		WordsText.text = "アリスの治めるようになった\n不思議の国は\nいつまでも、いつまでも栄えました。";

		yield return new WaitForSeconds(3.5f);

		WordsText.text = "そしてアリスも\n不思議の国と共に\nいつまでも・・・";

		yield return new WaitForSeconds (1f);
		// The button's collider is enabled only after the fade-in completes, so it cannot be
		// pressed while still fading.
		StartCoroutine(UIGoAlpha255(BtnHome,0.5f,()=>{
			BtnHome.gameObject.GetComponent<Collider>().enabled = true;
		}
		));
		yield return new WaitForSeconds(1f);

	}
	void SceneChange() {
		// The collider is turned off first so a second press cannot start a second fade and load.
		BtnHome.gameObject.GetComponent<Collider>().enabled = false;
		Singleton<SoundManager>.Instance.PlaySE("Btn");
		// The cover was faded out earlier, so its alpha is reset to transparent black before
		// fading in.
		FadeAnime.color = new Color(0f,0f,0f,0f);
		StartCoroutine(UIGoAlpha255(FadeAnime,0.5f,()=>{
			AnnouncementText.enabled=true;
			StartCoroutine(GoHome());
		}
		));
	}
	IEnumerator GoHome(){
		yield return new WaitForSeconds(2f);
		Application.LoadLevel("Title");
	}
	/// <summary>
	/// Sends the stored hash, an os value and a clearstage value as form fields. The coroutine
	/// waits for the request but never reads the response.
	/// </summary>
	private IEnumerator logToServer(){
		WWWForm form = new WWWForm();
		form.AddField("hash",PlayerPrefs.GetString("hash"));
		form.AddField("os",1);
		form.AddField("clearstage",2);
		WWW www = new WWW("http://game-server.example/araddin/clear_update.php",form);
		yield return www;
	}
/// <summary>
/// aTime grows by half the frame time, so the fade lasts about twice sec. With sec 0.5, alpha
/// climbs from 0 to 1 over roughly one second. The callback runs after the loop, and null is
/// allowed.
/// </summary>
public IEnumerator UIGoAlpha255(UISprite sprite,float sec,System.Action cb)
{
	float aTime = 0;
	while(aTime < sec)
	{
		aTime += Time.deltaTime/2;
		sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,(aTime)/sec);
		yield return 0;
	}

	if (cb != null)
		cb();
	yield return 0;
}
	/// <summary>
	/// Same doubled timing as UIGoAlpha255, but alpha falls from 1 toward 0 while red, green and
	/// blue are kept.
	/// </summary>
	public IEnumerator UIGoAlpha0(UISprite sprite,float sec,System.Action cb)
	{
		float aTime = 0;
		while(aTime < sec)
		{
			aTime += Time.deltaTime/2;
			sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,(sec-aTime)/sec);
			yield return 0;
		}
		
		if (cb != null)
			cb();
		yield return 0;
	}
	/// <summary>
	/// tk2dSprite counterpart of UIGoAlpha255, with the same doubled duration and callback rule.
	/// </summary>
	public IEnumerator GoAlpha255(tk2dSprite sprite,float sec,System.Action cb)
	{
		float aTime = 0;
		while(aTime < sec)
		{
			aTime += Time.deltaTime/2;
			sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,(aTime)/sec);
			yield return 0;
		}
		
		if (cb != null)
			cb();
		yield return 0;
	}
	/// <summary>
	/// tk2dSprite fade-out counterpart of UIGoAlpha0.
	/// </summary>
	public IEnumerator GoAlpha0(tk2dSprite sprite,float sec,System.Action cb)
	{
		float aTime = 0;
		while(aTime < sec)
		{
			aTime += Time.deltaTime/2;
			sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,(sec-aTime)/sec);
			yield return 0;
		}
		
		if (cb != null)
			cb();
		yield return 0;
	}
}
