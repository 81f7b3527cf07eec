/*
 * Fades a full-screen NGUI sprite between transparent and opaque, loads a scene at the fully dark
 * point, and can show a looping "now loading" indicator over the dark screen. LoadLevel chains
 * Darkly and then Brightly as nested coroutines on the singleton instance. Brightly also stops the
 * loading indicator once the screen is opaque, so a LoadingStart issued before or during a
 * transition is cleared as the screen brightens. The static wrappers all go through Instance, so
 * the singleton must exist before they are called.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// フェード管理マネージャ
/// </summary>
public class FadeManager : Singleton<FadeManager> {

	public enum Type{
		NGUI,
		Texture_未実装,
	}
	public Type type = Type.NGUI;

	[SerializeField] private UISprite ngui;
	public UISprite NGUISprite{
		get{ return ngui; }
		set{ ngui = value; }
	}

	[SerializeField] private UISprite nowloading;
	public UISprite NowLoading{
		get{ return nowloading; }
		set{ nowloading = value; }
	}

	[SerializeField] private UILabel nowloading_label;
	public UILabel NowLoadingLabel{
		get{ return nowloading_label; }
		set{ nowloading_label = value; }
	}

	[SerializeField] private UILabel nowloading_dot;
	public UILabel NowLoadingDot{
		get{ return nowloading_dot; }
		set{ nowloading_dot = value; }
	}

	public bool isFading { get; set; }

	/// <summary>
	/// Adds a UIPanel at depth 50 only when none is attached, so the fade widgets are drawn by a
	/// panel on this object without replacing one set up in the scene.
	/// </summary>
	void Awake(){
		if(gameObject.GetComponent<UIPanel>() == null){
			var panel = gameObject.AddComponent<UIPanel>();
			panel.depth = 50;
		}
	}

	public static void SetActive(bool active, float alpha=1.0f){
		Instance._SetActive(active, alpha);
	}

	private void _SetActive(bool active, float alpha){
		ngui.SetActive(active);
		ngui.SetColor(alpha);
	}


	public void LoadLevel(string scene, float intime, float outtime){
		StartCoroutine(TransScene(scene,intime, outtime));
	}

	/// <summary>
	/// Each yield waits for the whole nested coroutine, so the fade-in starts only after Darkly has
	/// reached the scene load.
	/// </summary>
	IEnumerator TransScene(string scene, float intime, float outtime){
		yield return StartCoroutine(Darkly(scene, intime, null));
		yield return StartCoroutine(Brightly(outtime));
	}
		

	/// <summary>
	/// Alpha rises from 0 to 1 over interval seconds; the optional action runs after unused assets
	/// are released and just before the scene load is requested.
	/// </summary>
	public IEnumerator Darkly(string scene, float interval, System.Action action=null){
		
		ngui.SetActive(true);
		ngui.SetColor(0.0f);
		yield return null;

		float time = 0f;

		while(time <= interval){
			time += Time.deltaTime;
			
			// Lerp clamps t to 1, so the overshoot on the last frame is harmless; with interval
			// 0.5 and 60 fps the loop runs about 30 frames.
			float alpha = Mathf.Lerp(0.0f, 1.0f, time/interval);
			ngui.SetColor(alpha);
			yield return null;
		}

		ngui.SetColor(1.0f);
		// Yielding the unload operation holds the coroutine on the opaque screen until the release
		// finishes.
		yield return Resources.UnloadUnusedAssets();

		if(action!= null){
			action();
		}
		
		Application.LoadLevel(scene);
	}

	public static void LoadingStart(){
		Instance._LoadingStart();
	}

	public static void LoadingStop(){
		Instance._LoadingStop();
	}

	private void _LoadingStart(){
		// Started by name so that StopCoroutine("ILoading") in _LoadingStop can stop it; Unity
		// stops by name only coroutines started by name.
		StartCoroutine("ILoading");
	}

	private void _LoadingStop(){
		StopCoroutine ("ILoading");

		if (nowloading != null) {
			nowloading.SetActive (false);
		}

		if (nowloading_label != null) {
			nowloading_label.SetActive (false);
		}

		if (nowloading_dot != null) {
			nowloading_dot.text = string.Empty;
		}
	}

	private IEnumerator ILoading(){

		ngui.SetActive (true);
		ngui.SetColor (1.0f);

		if (nowloading != null) {
			nowloading.SetActive (true);
		}

		if (nowloading_label != null) {
			nowloading_label.SetActive (true);
		}

		// A dot is added every fifth frame (frames 5, 10, 15, 20) and the fifth dot at frame 25
		// empties the text, so the label cycles through zero to four dots.
		int count = 1;

		while (true) {
			if (nowloading != null || nowloading_label != null) {
				if(nowloading_dot != null && count % 5 == 0){
					nowloading_dot.text += ".";
					if(nowloading_dot.text.Length >= 5){
						nowloading_dot.text = string.Empty;
					}
				}
			}

			count++;
			yield return null;
		}
	}

	public IEnumerator Brightly(float interval){
		
		ngui.SetActive(true);
		ngui.SetColor(1.0f);
		yield return null;

		// Runs after one opaque frame, so the loading indicator is hidden before the sprite starts
		// to fade out.
		_LoadingStop ();

		float time = 0f;

		while(time <= interval){
			time += Time.deltaTime;
			
			float alpha = Mathf.Lerp(1.0f, 0.0f, time/interval);
			ngui.SetColor(alpha);
			yield return null;
		}

		ngui.SetColor(0.0f);
		ngui.SetActive(false);
		yield return null;
	}
}
