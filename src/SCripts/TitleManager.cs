/*
 * Runs the title screen. Start stores a random hash once and waits for a stats post to finish. It
 * then shows the act package when EnableDisplay allows, hides a banner, sets the review flag and
 * starts music. The buttons fade a sprite to opaque and load a scene when the fade ends.
 */
using UnityEngine;
using System.Collections;
using FGenerics;

public class TitleManager : MonoBehaviour {

	[SerializeField]
	private ActPackage actPackage;
	
	[SerializeField]
	private UISprite fadesprite;
	
	[SerializeField]
	private LoadSceneName loadSceneName;
	private	enum LoadSceneName{
		OP = 0,
		st1,
	}
	

	private IEnumerator Start(){
		if(!PlayerPrefs.HasKey("hash")){
			// Joins two 8-digit random numbers into a 16-digit string. Later launches reuse the
			// stored value.
			string hash = UnityEngine.Random.Range(11111111, 99999999).ToString();
			hash += UnityEngine.Random.Range(11111111, 99999999).ToString();

			PlayerPrefs.SetString("hash", hash);
		}
		yield return StartCoroutine(logToServer());
		
		if(actPackage.EnableDisplay()){
			actPackage.Display();
		}
		
		if(Singleton<AdManager>.Instance != null){
			Singleton<AdManager>.Instance.BannerHide("上段バナー");
		}
		
		PlayerPrefs.SetString("AnswerReview", "ReviewOK");
		AudioController.PlayMusic("タイトル_OP_ループ");
	}
	
	public void OnActPackageClose(){
		actPackage.Close();
	}
	
	public void OnPressStartBtn(){
		NGUIExtention.SetActive(fadesprite, true);
		StartCoroutine(MyEffect.AlphaFade(fadesprite, 0.5f, 255, ()=>{
			// The enum member's name is used as the scene name, so OP and st1 must match scenes in
			// the build.
			Application.LoadLevel(loadSceneName.ToString());
		}));
	}
	//★★★★★ ステージセレクトへ遷移
	public void OnpressSelectBtn(){
		NGUIExtention.SetActive(fadesprite, true);
		StartCoroutine(MyEffect.AlphaFade(fadesprite, 0.5f, 255, ()=>{
			Application.LoadLevel("StageSelect");
		}));
	}
	
	private IEnumerator logToServer(){
		WWWForm form = new WWWForm();
		form.AddField("hash", PlayerPrefs.GetString("hash"));
		form.AddField("os", 1);
		form.AddField("getitemcount", PlayerPrefs.GetInt("GetItemCnt"));

		// Posts the hash, os 1 and the stored item count. Start waits for the request to finish
		// but never reads the response.
		WWW www = new WWW("http://game-stats.example/araddin/clear_update.php", form);
		yield return www;
	}
	
	
}
