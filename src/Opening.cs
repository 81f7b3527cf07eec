/*
 * Drives the opening slideshow. It plays the title music and fades the cover sprite out. Each
 * advance tap swaps the text sprite to the next numbered image and fades it in, and the first tap
 * also changes the background. The fifth tap fades the cover back in and loads the st1 scene.
 */
using UnityEngine;

public class Opening : MonoBehaviour {
	[SerializeField]
	private	UISprite	fadeSprite;
	[SerializeField]
	private	UISprite	adbanceBtn;
	[SerializeField]
	private UISprite	opText;
	[SerializeField]
	private tk2dSprite	bgImage;
	private int			tapCount;
	private bool		screenChanged;

	void Awake()
	{
		if(!MyExtention.ActiveSelf(fadeSprite)){
			NGUIExtention.SetActive(fadeSprite,true);
		}
	}

	private void Start()
	{
		AudioController.PlayMusic("タイトル_OP_ループ");
		if(!MyExtention.ActiveSelf(fadeSprite)){
			NGUIExtention.SetActive(fadeSprite,true);
		}
		StartCoroutine(MyEffect.AlphaFade(fadeSprite,1f,0,()=>fadeSprite.InVailCollider()));
	}

	private void FadeIntext(){
		adbanceBtn.Invaild();
		opText.InVisible();
		StartCoroutine(MyEffect.AlphaFade(opText,1f,255,()=>adbanceBtn.Vaild()));
	}

	public void AdbanceOpeningText()
	{
		AudioController.Play("UIボタン系");
		tapCount ++;
		// Trace: tap 1 shows op_serif_02 and bg_1, tap 4 shows op_serif_05, and tap 5 leaves
		// without changing the text.
		if(tapCount == 5){
			GoToSt1();
			adbanceBtn.Invaild();
			return;
		}else if(tapCount ==1){
			ChangePicture();
		}
		opText.spriteName = "op_serif_0" + (tapCount+1);
		FadeIntext();
	}

	private void ChangePicture()
	{
		bgImage.SetSprite("bg_1");
	}

	private void GoToSt1()
	{
		// Guards against starting the scene change twice.
		if(screenChanged){
			return;
		}
		screenChanged = true;
		fadeSprite.VailCollider();
		StartCoroutine(MyEffect.AlphaFade(fadeSprite,1.5f,255,()=>Application.LoadLevel("st1")));
	}
}
