/*
 * Shared UI controller for every scene. Awake switches on the inspector-assigned inActivs objects,
 * and Start sets up either the stage select grid or, in stage scenes, the hint, the stage number
 * and the opening fade. UIAction and UIAction2D dispatch on the touched object's name to scene
 * changes, hints, reports, reviews, the clear screen and the induction ad window. Every scene
 * change goes through the screenchenge flag, so only the first request starts a fade and load.
 * Enabling and disabling colliders through MyExtention decides which buttons can be pressed while
 * overlays are up.
 */
using UnityEngine;
using System.Collections;

public class UIManager : Singleton<UIManager> 
{
	/// <summary>
	/// Awake turns on each non-null entry; index 1 is treated as the joint screen by StageManager,
	/// Next_Secene and Retry_Secene.
	/// </summary>
	[SerializeField] GameObject[] inActivs;

	[SerializeField] AdManager adManager;
	[SerializeField] BtnManager btnManager;
	[SerializeField] SerifManager serifManager;
	[SerializeField] StageManager stageManager;
	[SerializeField] AdWebViewMenu hintObj;
	[SerializeField] GameManager gameManager;
	[SerializeField] tk2dSprite[] jointStageNo;
	[SerializeField] UISprite[] menuStageNo;
	[SerializeField] UISprite menuCloseBtn;
	int nowStage;

	/// <summary>
	/// Set by the first scene-change request and never cleared in this class, so later button
	/// presses are ignored for the rest of this component's life.
	/// </summary>
	bool screenchenge;

	//フェードアニメーション
	public UISprite fadeAnime;

	//Stageクリア画面
	[SerializeField] private tk2dSprite[] clearBtns; 
	//クリア画面で広告ボタン
	private GameObject closeBigBannerBtn;

	//誘導広告アイコン
	[SerializeField] tk2dSprite[] inductionIcon;

	//誘導アスクウィンドウ用
	[SerializeField] UISprite[] askBtn;
	[SerializeField] tk2dSprite locationName;
	[SerializeField] GameObject uiInput;
	[SerializeField] UIInput playerInput;
	[SerializeField] UISprite inductionAskWindow;
	[SerializeField] UI2DSprite[] inductionBtn;
	[SerializeField] UISprite[] menuBottomBtns;

	/// <summary>
	/// Bounds in seconds for the random delay in EnableClearBtn before the close-banner button
	/// appears.
	/// </summary>
	[SerializeField] float minWaitTime;
	[SerializeField] float maxWaitTime;

	//誘導広告開くURL
	[SerializeField] string[] iconURL;
	/// <summary>
	/// Index into iconURL, set from the tapped induction icon in ShowInductionAskWindow and read in
	/// GoToStorePage.
	/// </summary>
	int iconNo;
	//開けたか？
	bool isShowWindow;

	public GameObject[] p_inActivs
	{
		get{ return inActivs;}
	}

	public AdManager p_adManager
	{
		get{return adManager;}
	}

	void Awake()
	{
		Avtivation();
	}

	void Avtivation()
	{

		for (int i = 0; i < inActivs.Length; i++) 
		{
			if (inActivs [i] != null && inActivs[i].activeSelf == false )
			{
				inActivs[i].SetActive(true);

			}

		}
	}


	void Start () 
	{
		// Non-stage scenes are listed explicitly; any other scene name falls to the default and is
		// treated as a playable stage, which needs the Singleton managers and hintObj to exist.
		switch (Application.loadedLevelName) 
		{

		case "Title":
			break;

		case "OP":
			break;

		case "StageSelect":
			SetStageSelect(); 
			break;

		case "BadEnd":
			break;

		case "Archive":
			break;

		case "TrueEnd":
			break;

		case "ED":
			break;

		default:
			serifManager = Singleton<SerifManager>.Instance;
			btnManager = Singleton<BtnManager>.Instance;
			stageManager = Singleton<StageManager>.Instance;
			gameManager = Singleton<GameManager>.Instance;
			// The stage number here comes from GameManager, whereas StageManager parses its own
			// from the scene name.
			nowStage = gameManager.p_nowStage;
			hintObj.HintShow(nowStage);
			SetStageNo();
			// Waits, fades the cover sprite out and lifts the input block when the fade ends.
			StartCoroutine("DisableJoint");

			break;
		}
	}

	/// <summary>
	/// Builds the name of a digit sprite object, e.g. CreateName(12, 1) gives "StNo12_1".
	/// </summary>
	string CreateName(int _no, int _order)
	{
		return "StNo" + _no + "_" + _order;
	}

	/// <summary>
	/// Lookups for the 25 stage select buttons, their clear marks and their digit sprites, filled
	/// by SetStageSelect.
	/// </summary>
	UISprite[] stSprite = new UISprite[25];
	UISprite[] clearMark = new UISprite[25];

	UISprite[] oneNo = new UISprite[25];
	UISprite[] twoNo = new UISprite[25];

	//ステージセレクト画面のセット
	void SetStageSelect()
	{


		//文字列定義
		string headerSt = "St";
		string headerClear = "ClearMark";
		string startNo = "start_number_";


		// Stages 1-9 use only digit object 0, which shows the number itself. Stages 10-25 show the
		// last digit in object 0 and the tens digit in object 1. For example, i = 14 is stage 15:
		// oneNo gets start_number_5 and twoNo gets start_number_1.
		for(int i = 0; i < 25; i++)
		{
			stSprite[i] = GameObject.Find (headerSt + (i+1)).GetComponent<UISprite>();
			clearMark[i] = GameObject.Find (headerClear + (i+1)).GetComponent<UISprite>();

			//十番代より前
			if( i <= 8)
			{
				oneNo[i] = GameObject.Find(CreateName(i+1, 0)).GetComponent<UISprite>();
				
				oneNo[i].spriteName = startNo + (i + 1).ToString();
			}

			//十番代より後
			else if(i > 8)
			{
				oneNo[i] = GameObject.Find(CreateName(i+1, 0)).GetComponent<UISprite>();
				twoNo[i] = GameObject.Find(CreateName(i+1, 1)).GetComponent<UISprite>();

				//下一桁
				if(i >= 9 && i <= 18)
				{
					// The tens digit is fixed by range rather than computed: i 9-18 covers stages
					// 10-19 and i 19 and above covers 20-25.
					oneNo[i].spriteName = startNo + (i+1).ToString().Substring(1, 1);
					twoNo[i].spriteName = startNo + "1";
				}

				else if(i >= 19)
				{
					oneNo[i].spriteName = startNo + (i+1).ToString().Substring(1, 1);
					twoNo[i].spriteName = startNo + "2";
				}
			}

		}


		// Unlocking is chained: each cleared stage shows its mark and opens the next stage's
		// button, so stage k+1 becomes playable only when stage k holds the "Clear" value written
		// by StageManager.Save. Stage 25 is skipped because there is no button after it, and stage
		// 1's button is left as placed in the scene.
		for(int i = 0; i < 25; i++)
		{
			//クリアしたステージの情報を読み込む
			string clear = PlayerPrefs.GetString("ClearStage" + (i+1), string.Empty);

			//クリア済みの場合
			if(clear == "Clear")
			{
				MyExtention.Show(clearMark[i]);

				//最後のステージの場合
				if(i == 24) continue;

				//次のステージを可能に
				stSprite[i+1].spriteName = "start_btn_02";
				MyExtention.VailCollider(stSprite[i+1]);
			}

		}
	}

	//ステージ開始後のタイムラグとフェード
	IEnumerator DisableJoint()
	{
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(MyEffect.AlphaFade(fadeAnime,1.5f, 0f, () =>
		{
			btnManager.DisableDefece();
		}));
	}

	/// <summary>
	/// Activates the sprite if needed, fades it out, and disables any 3D or 2D collider on it once
	/// the fade completes so it is not tappable while invisible.
	/// </summary>
	public void StartFadeEffect(UISprite _sprite, float _time = 1f)
	{
		if(_sprite.gameObject.activeSelf == false)
		{
			_sprite.gameObject.SetActive(true);
		}

		StartCoroutine(MyEffect.AlphaFade(_sprite, _time, 0f, ()=>{

			//Colliderなら
			if(_sprite.GetComponent<Collider>() != null )
			{
				_sprite.GetComponent<Collider>().enabled = false;
			}

			//Collider2Dなら
			if(_sprite.GetComponent<Collider2D>() != null)
			{
				_sprite.GetComponent<Collider2D>().enabled = false;
			}
		}));
	}

	/// <summary>
	/// Counterpart of StartFadeEffect; colliders are re-enabled before the fade-in starts, so the
	/// sprite is tappable while still fading up.
	/// </summary>
	public void EndFadeEffect(UISprite _sprite, float _time = 1f)
	{
		if(_sprite.gameObject.activeSelf == false)
		{
			_sprite.gameObject.SetActive(true);
		}

		//Colliderなら
		if(_sprite.GetComponent<Collider>() != null )
		{
			_sprite.GetComponent<Collider>().enabled = true;
		}

		//Collider2Dなら
		if(_sprite.GetComponent<Collider2D>() != null)
		{
			_sprite.GetComponent<Collider2D>().enabled = true;
		}

		StartCoroutine(MyEffect.AlphaFade(_sprite, _time, 255f, null));
	}

	#region クリアで広告呼び戻し
	//クリアで広告呼び戻しのタイムラグを生成
	public IEnumerator EnableClearBtn()
	{
		//ユーザーが動かないようにする
		float time = UnityEngine.Random.Range(minWaitTime, maxWaitTime);

		// During the random wait, input is blocked and the other buttons are disabled.
		// clearBtns[0] is made tappable and tinted to 75% black, and clearBtns[1] is shown.
		btnManager.EnableDefence();
		btnManager.DisableBtns();
		MyExtention.VailCollider(clearBtns[0]);
		clearBtns[0].color = new Color(0f, 0f, 0f, 0.75f);
		MyExtention.Show(clearBtns[1]);

		yield return new WaitForSeconds(time);

		btnManager.DisableDefece();
		// After the wait the block is lifted and the close-banner button appears; tapping it
		// reaches HideRectangleAd through UIAction.
		closeBigBannerBtn.SetActive(true);
	}

	/// <summary>
	/// Hides the tapped close button and makes clearBtns[1] tappable.
	/// </summary>
	void HideRectangleAd(Transform _hit)
	{
		MyExtention.SetActive(_hit, false);
		MyExtention.VailCollider(clearBtns[1]);

		Debug.Log("Move it the hide Bigbanner on joint");
	}

	/// <summary>
	/// Reached when ClearBtn is tapped; hides both clear buttons and hands over to
	/// StageManager.Save, which records the clear and moves on.
	/// </summary>
	public void DisableClearBtn()
	{
		AudioController.Play("UIボタン系");

		MyExtention.SetActive(clearBtns[0], false);
		MyExtention.SetActive(clearBtns[1], false);
		stageManager.Save();
	}

	//右上隅にステージ番号を貼り付ける
	void SetStageNo()
	{
		// A single-digit stage hides digit slot 0 and moves the menu's remaining digit along x.
		// For two digits, e.g. 17, oneDigit holds the tens ("1") and fills slot 0, and twoDigit
		// holds the units ("7") and fills slot 1.
		if(nowStage < 10)
		{
			MyExtention.SetActive(jointStageNo[0], false);

			jointStageNo[1].SetSprite("menu_number_" + nowStage);
			NGUIExtention.SetActive(menuStageNo[0], false);
			menuStageNo[1].spriteName = "menu_number_" + nowStage;
			MyAction.X_Move(menuStageNo[1],-18f);

		}

		else if(nowStage >= 10)
		{
			string twoDigit = nowStage.ToString().Substring(1,1);
			string oneDigit = nowStage.ToString().Substring(0,1);

			menuStageNo[0].spriteName = "menu_number_" + oneDigit;
			menuStageNo[1].spriteName = "menu_number_" + twoDigit;

			jointStageNo[0].SetSprite("menu_number_" + oneDigit);
			jointStageNo[1].SetSprite("menu_number_" + twoDigit);
		}
	}
	#endregion

	#region 誘導広告
	public void EnableUIInput()
	{	
		if(uiInput.activeSelf == false)
		{
			uiInput.SetActive(true);
		}
	}

	public void DisableInput(){

		if(uiInput.activeSelf == true)
		{
			uiInput.SetActive(false);
		}

	}

	public void ShowInductionAskWindow(Transform _hit)
	{
		// The index chosen here later selects the URL in GoToStorePage.
		iconNo = MyEffect.GetObjectNo(_hit, 13);
		NGUIExtention.SetActive(inductionAskWindow, true);
		// The defence collider is enabled behind the window, and the window's buttons only become
		// tappable 0.2 s later through VailInductionBtn.
		MyExtention.VailCollider(btnManager.defenceCollier);

		//０．２秒後に有効化
		Invoke("VailInductionBtn", 0.2f);
		isShowWindow = true;
	}

	void VailInductionBtn()
	{
		for(int i = 0; i < inductionBtn.Length; i++)
		{
			MyExtention.VailCollider(inductionBtn[i]);
		}
	}

	public void GoToStorePage()
	{
		// Taps are ignored unless the ask window is open, so a stray GoToPage hit opens no link.
		if(!isShowWindow) return;

		Application.OpenURL(iconURL[iconNo]);
		HideInductionAskWindow();
	}

	/// <summary>
	/// Reverses ShowInductionAskWindow: hides the window, disables the defence collider and the
	/// buttons' colliders, and clears isShowWindow.
	/// </summary>
	public void HideInductionAskWindow()
	{
		NGUIExtention.SetActive(inductionAskWindow, false);
		MyExtention.InVailCollider(btnManager.defenceCollier);

		for(int i = 0; i < inductionBtn.Length; i++)
		{
			MyExtention.InVailCollider(inductionBtn[i]);
		}

		isShowWindow = false;
	}

	void ShowIcon()
	{
		for(int i = 0; i < inductionIcon.Length; i++)
		{
			MyExtention.Enable(inductionIcon[i].gameObject);
		}

	}

	void HideIcon()
	{
		for(int i = 0; i < inductionIcon.Length; i++)
		{
			MyExtention.Disable(inductionIcon[i].gameObject);
		}
	}

	void VailIcon()
	{
		for(int i = 0; i < inductionIcon.Length; i++)
		{
			MyExtention.Vaild(inductionIcon[i]);
		}
	}

	void InVailIcon()
	{
		for(int i = 0; i < inductionIcon.Length; i++)
		{
			MyExtention.Invaild(inductionIcon[i]);
		}
	}

	#endregion

	#region Method

	void EnableMenuBtns()
	{
		for(int i = 0; i < menuBottomBtns.Length; i++)
		{
			NGUIExtention.SetActive(menuBottomBtns[i], true);
		}
	}

	void DisableMenuBtns()
	{
		for(int i = 0; i < menuBottomBtns.Length; i++)
		{
			NGUIExtention.SetActive(menuBottomBtns[i], false);
		}
	}

	/// <summary>
	/// Location sprites are numbered from 1 while the state number starts at 0, e.g. state 0 shows
	/// ui_location_1.
	/// </summary>
	public void SetLocationName()
	{
		int stateNo = btnManager.p_stateNo;
		locationName.SetSprite("ui_location_" + (stateNo + 1));
	}

	public void ShowAskBtn()
	{
		for(int i = 0; i < askBtn.Length; i++)
		{
			NGUIExtention.SetActive(askBtn[i], true);
		}
	}

	public void HideAskBtn()
	{
		for(int i = 0; i < askBtn.Length; i++)
		{
			NGUIExtention.SetActive(askBtn[i], false);
		}
	}
		
	#endregion

	#region UIボタンに与えた処理
	/// <summary>
	/// Names are tested in order and the first match wins; InductionIcon is matched as a substring,
	/// so any numbered icon opens the ask window.
	/// </summary>
	public void UIAction(Transform _hit)
	{
		string hitName = _hit.name;

		if(hitName == "BtnHome" || hitName == "btn_home") StartCoroutine(SelectSecene("Title"));
		else if(hitName == "BtnStart") StartCoroutine(SelectSecene("Op"));
		else if(hitName == "BtnSelect" || hitName == "btn_select") StartCoroutine(SelectSecene("StageSelect"));
		else if(hitName == "BtnHint") HintView(true);
		else if(hitName == "BtnHintClose") HintView(false);
		else if(hitName == "btn_next") StartCoroutine(Next_Secene());
		else if(hitName == "btn_retry") StartCoroutine(Retry_Secene());
		else if(hitName == "BtnReport") StartCoroutine(Report());
		else if(hitName == "BtnReview") StartCoroutine(Review());
		else if(hitName == "ClearBtn") DisableClearBtn();
		else if(hitName == "CloseBigBannerBtn") HideRectangleAd(_hit);
		else if(hitName.Contains("InductionIcon")) ShowInductionAskWindow(_hit);
	}

	/// <summary>
	/// In the stage select scene, any name containing "St" that is not an earlier exact match loads
	/// the scene with "St" turned into "st", e.g. St7 loads st7. Elsewhere, names starting with
	/// lowercase "st" load that scene directly. The Substring(0, 2) test throws for names shorter
	/// than two characters that reach it.
	/// </summary>
	public void UIAction2D(Transform _hit2D)
	{
		string hitName = _hit2D.name;

		if(hitName == "BtnHome" || hitName == "btn_home") StartCoroutine(SelectSecene("Title"));
		else if(hitName == "BtnSelect" || hitName == "btn_select") StartCoroutine(SelectSecene("StageSelect"));
		else if(hitName.Contains("St") && MyAction.GetSceneName() == "StageSelect") StartCoroutine(SelectSecene(hitName.Replace("St", "st")));
		else if(hitName == "BtnHint") HintView(true);
		else if(hitName == "BtnHintClose") HintView(false);
		else if(hitName == "BtnReport") StartCoroutine(Report());
		else if(hitName == "BtnReview") StartCoroutine(Review());
		else if(hitName.Substring(0, 2) == "st") StartCoroutine(SelectSecene(hitName));
		else if(hitName == "GoToPage") GoToStorePage();
		else if(hitName == "NoThank") HideInductionAskWindow();
	}

	IEnumerator Next_Secene()
	{
		// The fade sprite is made opaque black before screenchenge is checked, so a repeated press
		// still covers the screen. The next build index is loaded only if the joint screen is
		// active.
		GameObject joint = inActivs[1];

		NGUIExtention.SetActive(fadeAnime, true);
		fadeAnime.color = new Color(0f,0f,0f,1f);

		if(screenchenge) yield break;
		AudioController.Play("UIボタン系");
		screenchenge = true;

		if(joint.activeSelf == true)
		{
			joint.SetActive(false);
			Application.LoadLevel(Application.loadedLevel+1);
		}
	}
	
	// ボタンのリトライ
	IEnumerator Retry_Secene()
	{
		GameObject joint = inActivs[1];

		NGUIExtention.SetActive(fadeAnime, true);
		fadeAnime.color = new Color(0f,0f,0f,1f);

		// Unlike Next_Secene, the reload does not depend on the joint being active; the current
		// build index is loaded again.
		if(screenchenge) yield break;
		AudioController.Play("UIボタン系");

		if (joint != null && joint.activeSelf == true) joint.SetActive(false);
		screenchenge = true;
		Application.LoadLevel(Application.loadedLevel);
	}

	//シーン切り替え
	public void SeceneChange(string SeceneName)
	{
		StartCoroutine(SelectSecene(SeceneName));
	}




	/// <summary>
	/// The first call wins. With a fade sprite, the load happens in the fade-complete callback
	/// after 0.8 s; without one it happens at once.
	/// </summary>
	IEnumerator SelectSecene(string SeceneName)
	{
		if(screenchenge) yield break;
		AudioController.Play("UIボタン系");
		screenchenge = true;


		if(fadeAnime != null)
		{
		StartCoroutine(MyEffect.AlphaFade(fadeAnime,0.8f, 255f, () =>
			{
				Application.LoadLevel (SeceneName);
			}));
			yield break;
		}



		if(fadeAnime == null)
		{
			Application.LoadLevel (SeceneName);
		}
	}
	#endregion

	//ヒントビュー
	public bool isViewHint{get; private set;}
	/// <summary>
	/// true shows the hint with the rectangle banner, blocks the UI behind it and disables the menu
	/// and close buttons. false reverses this, re-enabling the close button's collider only 0.2 s
	/// later.
	/// </summary>
	void HintView(bool IconView)
	{
		AudioController.Play("UIボタン系");

		if (IconView)
		{
			Singleton<AdManager>.Instance.BannerShow("レクタングル");

			//画面表示
			hintObj.SetVisibilityOn();

			//ウィジェット無効
			MyExtention.VailCollider(btnManager.uIDefenceCollider);
			MyExtention.InVailCollider(menuCloseBtn);

			DisableMenuBtns();

			isViewHint = IconView;
		}
		else
		{
			Singleton<AdManager>.Instance.BannerHide("レクタングル");

			hintObj.SetVisibilityOff();
			MyExtention.InVailCollider(btnManager.uIDefenceCollider);

			//０．２秒後に有効化
			Invoke("VailMenuBtn",0.2f);
			EnableMenuBtns();
			isViewHint = IconView;
		}

	}

	void VailMenuBtn()
	{
		MyExtention.VailCollider(menuCloseBtn);
	}

	#region　不具合報告

	public void SetReport()
	{
		StartCoroutine("Report");
	}
	public IEnumerator Report()
	{
		AudioController.Play("UIボタン系");

		yield return new WaitForSeconds(0.3f);

		string email = "support@mail.example";
		string subject = "脱出ゲームアラジン：不具合報告";
		// The subject is URL-escaped with + turned into %20 so it reads as spaces in a mailto
		// link; the suffix is appended after escaping.
		subject = WWW.EscapeURL(subject).Replace("+", "%20");
		subject += "ver103";
		
		Application.OpenURL("mailto:" + email + "?subject=" + subject);
	}

	public void SetReview()
	{
		StartCoroutine("Review");
	}

	public IEnumerator Review()
	{
		AudioController.Play("UIボタン系");

		yield return new WaitForSeconds(0.3f);

		// Marks the review done before opening the store URL read from PlayerPrefs.
		PlayerPrefs.SetString("ReviewFin","Fin");
		
		string StorURL = PlayerPrefs.GetString("reviewurl");
		
		Application.OpenURL(StorURL);
	}

	#endregion

}
