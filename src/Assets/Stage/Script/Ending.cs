/*
 * Runs the ending scene: fades in from white, then each press of the advance button fades in the
 * next ending text sprite. The first press also brings up the castle town background. The fifth
 * press removes the advance button and runs FadeInAllClear, which fades out the text, fades in the
 * result background and buttons, and makes the buttons tappable a second later. The home button
 * fades to opaque and loads the title scene.
 */
using UnityEngine;
using System.Collections;

public class Ending : MonoBehaviour 
{
	[SerializeField] UISprite fadeSprite;
	[SerializeField] UI2DSprite[] resultBtns;
	[SerializeField] UI2DSprite resultBg;
	[SerializeField] UISprite edText;
	[SerializeField] UISprite adbanceBtn;

	[SerializeField] tk2dSprite bgCastleTown;

	int tapCount;
	bool isAllClear;



	void Awake()
	{
		if(fadeSprite.ActiveSelf() == false) NGUIExtention.SetActive(fadeSprite, true);
	}

	// Use this for initialization
	void Start () 
	{

		AudioController.PlayMusic("ED_ループ");

		fadeSprite.color = Color.white;

		Singleton<AdManager>.Instance.BannerHide(string.Empty);


		StartCoroutine(MyEffect.AlphaFade(fadeSprite, 1.5f, 0f, ()=>
		{
			MyExtention.VailCollider(adbanceBtn);
			MyExtention.InVailCollider(fadeSprite);
		}));
	}

	void FadeText()
	{
		// The advance button is invalidated for the 1.2 s text fade and made valid again when it
		// ends, so taps do not pile up mid-fade.
		MyExtention.Invaild(adbanceBtn);
		MyExtention.InVisible(edText);
		
		StartCoroutine(MyEffect.AlphaFade(edText, 1.2f, 255f, () =>
		{
			MyExtention.Vaild(adbanceBtn);
		}));

	}

	public void AdbanceText()
	{
		// Once the all-clear sequence has started, further taps do nothing.
		if(isAllClear)  return;

		AudioController.Play("UIボタン系");


		tapCount++;

		// Presses 1-4 show ed_st_25_02 to ed_st_25_05 (tapCount + 1), e.g. the third press loads
		// ed_st_25_04; the fifth switches to the result screen instead.
		if(tapCount == 5)
		{
			NGUIExtention.SetActive(adbanceBtn,false);
			StartCoroutine("FadeInAllClear");
			return;
		}

		if(tapCount == 1) FadeInCastleTown();

		FadeText();
		edText.spriteName = "ed_st_25_0" + (tapCount + 1); 




	}

	void FadeInCastleTown()
	{
		StartCoroutine(MyEffect.AlphaFade(bgCastleTown, 0.6f, 255f,null));
	}
	void FadeOutSerif()
	{
		StartCoroutine(MyEffect.AlphaFade(edText, 0.3f, 0f,null));
	}


	IEnumerator FadeInAllClear()
	{
		isAllClear = true;

		// Yielding on StartCoroutine waits for each fade to finish, so the text fade-out and the
		// background fade-in run in sequence, while the buttons fade together.
		yield return StartCoroutine(MyEffect.AlphaFade(edText, 0.3f, 0f,null));


		yield return StartCoroutine(MyEffect.AlphaFade(resultBg, 0.8f, 255f,null));

		for(int i = 0; i < resultBtns.Length; i++)
		{
			StartCoroutine(MyEffect.AlphaFade(resultBtns[i], 0.8f, 255f, null ));
		}

		yield return new WaitForSeconds(1f);

		for(int i = 0; i < resultBtns.Length; i++)
		{
			MyExtention.VailCollider(resultBtns[i]);
		}
	}

	IEnumerator EnableReview()
	{
		yield return new WaitForSeconds(1.5f);

		yield return new WaitForSeconds(4f);
	}



	public void OnPressHomeBtn()
	{
		NGUIExtention.SetActive(fadeSprite,true);

		StartCoroutine(MyEffect.AlphaFade(fadeSprite, 0.5f, 255f, () =>
		{
			Application.LoadLevel("Title");
		}));

	}
}
