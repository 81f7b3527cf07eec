/*
 * Drives a stage where a cushion, knife, candle and key item are collected and used, on top of the
 * shared GameManager base. TouchAction routes 3D taps by object name, TouchAction2D handles 2D
 * buttons, and JudgeSwipe handles swipes. Most pickup handlers guard themselves with a private
 * flag, so each pickup or action happens once. The flags chain the steps: cutting the cushion
 * needs isGetCushion, and the tenkey match enables the box cover that reveals the key item.
 * Getting the key item sets isEndSerif, which lets the close button start the escape sequence that
 * ends in StageClear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Stage13 : GameManager
{
	[SerializeField]
	private tk2dSprite[] shine;				//キラキラ → [0]鏡、[1]金属の箱
	
	[SerializeField]
	private tk2dSprite zoomKeyItem;			//拡大された鍵アイテム
	
	[SerializeField]
	private tk2dSprite zoomKinfe;			//拡大されたナイフ
	
	[SerializeField]
	private tk2dSprite zoomCushion;			//拡大されたクッション
		
	[SerializeField]
	private tk2dSprite itemCushion;			//アイテムビューに表示されているクッション
	
	[SerializeField]
	private tk2dSprite leftBoxCover;		//箱の前に表示されているカバー
	
	[SerializeField]
	private tk2dSprite lightOnCandle;		//火が灯っているキャンドル
	
	[SerializeField]
	private tk2dSprite bgLightOnCandlle;	//BGの光
	
	[SerializeField]
	private tk2dSprite[] bgCaveCandle;		//BGのキャンドル（暗い森のBG）
	
	/// <summary>
	/// Index 0 pairs with the left candle and index 1 with the right, as in bgCaveCandle; GetCandle
	/// turns off only the entry for the candle that was zoomed.
	/// </summary>
	[SerializeField]
	private GameObject[] candleUpCollider;	//アイテムを取った後のキャンドルのコライダー		

	[SerializeField]
	private tk2dSprite[] ajitStep;			//脱出時に表示するオブジェクト
	
	private bool isCutCushion;	//クッションを切ったか？
	
	private bool isGetCushion;	//クッションを取ったか？
	
	private bool isGetKinfe;	//ナイフを取ったか？
	
	private bool isGetCandle;	//キャンドルを取ったか？
	
	private bool isSetFire;		//キャンドルを使って火をつけたか
	
	private bool isGetKeyItem;	//鍵を入手したか？
	
	/// <summary>
	/// Set only at the end of ShowJustKeyItems; TouchAction2D ignores BtnClose until it is true.
	/// </summary>
	private bool isEndSerif;	//ステージクリア前のセリフが終わったか？
	
	private bool isMirrorShine;		//鏡がシャインしているか？
	
	private bool isLeftBoxShine;	//箱がシャインしているか？
	
	//開始時のセリフ
    private string[] startSerif;
	
	//スタートのセリフ設置
	protected override void StartPerStage()
	{
        // The start line is queued as a delegate instead of being shown at once, so LateSetSerif
        // can invoke it after a short delay.
        ConverSation = SetStartSerif;
		StartCoroutine("LateSetSerif");
	}
	
	//スタート時のセリフをちょっと遅れて設置開始
	IEnumerator LateSetSerif()
	{
		yield return new WaitForSeconds(0.2f);
		
		// The delegate may have been cleared or replaced during the 0.2 second wait, so it is
		// checked again before the call.
		if(ConverSation != null)
		{	
			ConverSation();
		}
	}
	
	protected override void TouchAction (Transform _hit)
	{
		// Dispatch is by exact GameObject name, so renaming an object in the scene disconnects its
		// handler. Both candle names lead to GetCandle, which tells them apart through
		// btnManager.gimmicUpName.
		if(_hit.name == "ZoomKeyItem"){ ZoomKeyItem(); }
		
		else if(_hit.name == "ItemKeyItem"){ GetKeyItem(); }
		
		else if(_hit.name == "LeftBoxCover"){ OpenBox( _hit ); }
		
		else if(_hit.name == "ZoomCushion"){ ZoomCushion(); }
		
		else if(_hit.name == "ZoomKinfe"){ ZoomKinfe(); }
		
		else if(_hit.name == "ZoomCandle"){ ZoomCandle(); }
		
		else if(_hit.name == "ItemCushion"){ GetCushion(); }
		
		else if(_hit.name == "ItemKinfe"){ GetKinfe(); }
		
		else if(_hit.name == "LeftCandle0" || _hit.name == "RightCandle1"){ GetCandle(); }
		
		else if(_hit.name == "SetCandlle"){ SetFire( _hit ); }
	}
	
	protected override void MatchTenkey()
	{
		base.MatchTenkey();
		
		base.TenkeyInVail();
		
		// Enabling the cover's collider is what makes OpenBox reachable, so the key item can only
		// be revealed after the code matches.
		leftBoxCover.VailCollider();
		
		serifManager.SetText(LoadCommomSerif(23));
	}
	
	//スワイプでクッションをナイフで切る
	protected override void JudgeSwipe()
	{
		// Swipes count only while the cushion is held and still uncut, and only when the knife
		// item passes UseItemCheck.
		if(!isGetCushion){ return; }
		
		if(isCutCushion){ return; }
		
		if(itemManager.UseItemCheck("up_naihu", false))
		{
			print("SwipeNow ========== >");
			
			// Only a rightward swipe whose horizontal part reaches judgeRange cuts. A leftward or
			// short swipe has no effect and can be retried.
			if(direction.x >= judgeRange)
			{
				// Swipe input is switched off once the cut succeeds. The item state swap from
				// cashion_01 to cashion_02 keeps the inventory in step with the new sprite.
				playerAction.p_スワイプを使うか = PlayerAction.isUseSwipe.使用しない;
				
				AudioController.Play("st_4_13_14_15_17_18_切る");
				
				itemManager.UseItemViewDisable("up_naihu");//使ったアイテムはアイテムビューから消す
				
				itemCushion.SetSprite("up_st_13_cashion_02");
				
				itemManager.ChangeItemState("up_st_13_cashion_01", "up_st_13_cashion_02");
				
				isCutCushion = true;
			}
		}
	}
	
	//箱を開く
	void OpenBox( Transform _hit )
	{
		// Disabling the tapped collider keeps the box from being opened a second time.
		_hit.InVailCollider();
		
		leftBoxCover.SetSprite("up_5_box_03");
		
		OpenBgCaveLeftBox();
		
		// The key item becomes reachable only here, after the box is open.
		zoomKeyItem.Enable();
	}
	
	//クッション拡大
	void ZoomCushion()
	{
		btnManager.GimmicItemAction("up_st_13_cashion", GameTextData.SoundSwitch.ON);
	}
	
	//クッション取得
	void GetCushion()
	{
		if(isGetCushion){ return; }
		
		itemManager.ItemGetAction(3,zoomCushion, GameTextData.SoundSwitch.ON, true);
		
		isGetCushion = true;
	}
	
	//ナイフ拡大
	void ZoomKinfe()
	{
		btnManager.GimmicItemAction("up_naihu", GameTextData.SoundSwitch.ON);
	}
	
	//ナイフ取得
	void GetKinfe()
	{
		if(isGetKinfe){ return; }
		
		itemManager.ItemGetAction(2, zoomKinfe, GameTextData.SoundSwitch.ON, true);
		
		isGetKinfe = true;
	}
	
	//キャンドル拡大
	void ZoomCandle()
	{
		btnManager.GimmicItemAction("up_5_candle", GameTextData.SoundSwitch.ON);
	}
	
	//キャンドル取得
	void GetCandle()
	{
		if(isGetCandle){ return; }
		
		// gimmicUpName holds the name of the candle now zoomed. A name containing Left hides the
		// left background candle and collider, and one containing Right hides the right ones. If
		// it contains neither, the item is still given.
		string workName = btnManager.gimmicUpName;
		
		//GUIアイテムで取っているので、BG表示のオン・オフ処理を入れる
		if(workName.Contains("Left")) 
		{
			//別々に配置しているので、オブジェクトの数を信用する時はIndexで呼び出し。
			bgCaveCandle[0].SetActive(false);
			candleUpCollider[0].SetActive(false);
		}
		else if(workName.Contains("Right"))
		{
			bgCaveCandle[1].SetActive(false);
			candleUpCollider[1].SetActive(false);
		}
		
		//キャンドル入手
		itemManager.ItemGet(1,GameTextData.SoundSwitch.ON);
		
		btnManager.GimmicClose(false);//後処理
		
		isGetCandle = true;
	}
	
	//火をつける
	void SetFire( Transform _hit )
	{	
		// Acts only when the candle is the selected item. The holder's collider is then disabled
		// so the fire is lit once, and isSetFire changes the table dialogue.
		if(itemManager.UseItemCheck("up_5_candle"))
		{
			AudioController.Play("st_11_24_火をつける、火を消す");

			itemManager.UseItemViewDisable("up_5_candle");//使ったアイテムはアイテムビューから消す
			
			_hit.InVailCollider();
			
			FadeInLightCandle();
			
			isSetFire = true;
		}

	}	
	
	//火の明るさをフェードイン
	void FadeInLightCandle()
	{
		// EnableDefence is released only in the callback of the second fade, so it stays on until
		// the background light has finished fading in.
		btnManager.EnableDefence();
		
    	// The two fades are started together and run in parallel, not one after the other.
    	StartCoroutine(MyEffect.AlphaFade(lightOnCandle,0.5f,255f));
    	StartCoroutine(MyEffect.AlphaFade(bgLightOnCandlle,0.5f,255f,
    	()=>{
			serifManager.SetText(LoadStageSerif(5));//孔雀をつかめるようになったことを示唆するセリフ
    		btnManager.DisableDefece();
    	}
    	));
	}

	//キーアイテム拡大
	void ZoomKeyItem()
	{
		btnManager.GimmicItemAction("up_clue_03", GameTextData.SoundSwitch.ON);
	}
	
	//キーアイテム取得
	void GetKeyItem()
	{
		if(isGetKeyItem){ return; }

		// The flag is set right after the coroutine starts, so a second tap during its first frame
		// is already rejected.
		StartCoroutine("ShowJustKeyItems");
		
		isGetKeyItem = true;
	}	
	
    //鍵を入手して、コードを入手するセリフまで
    IEnumerator ShowJustKeyItems()
    {
    	btnManager.EnableDefence();
    	
    	// Waits one frame between enabling defence and closing the item zoom, then opens the
    	// UpKeyItem view.
    	yield return null;
    	
        btnManager.GimmicItemClose();

        btnManager.GimmicAction("UpKeyItem", GameTextData.SoundSwitch.OFF);	//アイテムのモデルを拡大

        serifManager.SetText(LoadStageSerif(3));//コードを見つけれたことを示唆するセリフ

        btnManager.DisableDefece();

        // From here the BtnClose button in TouchAction2D starts EnableAjitStep.
        isEndSerif = true;

    }
    
    //脱出して、ステージクリアする
    IEnumerator EnableAjitStep()
    {
        // The steps run in order. uiManager.fadeAnime is raised to full alpha over 0.4 seconds.
        // While it covers the screen, OptionalRroomToMove is called with the current p_stateNo and
        // 1. The overlay then fades back out over 1.0 second. Each ajitStep sprite fades in, and
        // the stage clears after a final 0.5 second pause.
        btnManager.EnableDefence();

        btnManager.GimmicClose(false);

        yield return StartCoroutine(MyEffect.AlphaFade(uiManager.fadeAnime, 0.4f, 255f));

        btnManager.OptionalRroomToMove(btnManager.p_stateNo, 1, GameTextData.SoundSwitch.ON);

        yield return StartCoroutine(MyEffect.AlphaFade(uiManager.fadeAnime, 1.0f, 0f));

		// Each yield waits for its fade to finish, so with three entries the steps appear one
		// after another at 0.5 seconds each.
		for(int i = 0;i < ajitStep.Length; i++)
		{	
        	yield return StartCoroutine(MyEffect.AlphaFade(ajitStep[i], 0.5f, 255f));
		}
		
        yield return new WaitForSeconds(0.5f);

        btnManager.DisableDefece();

        StageClear();
    }	
	
	protected override void TouchAction2D( Transform _hit)
	{
		// The box shine is tried on every left or right move; PlayLeftBoxShine itself filters by
		// room state and plays only once.
		if(_hit.name == "BtnLeft"|| _hit.name == "BtnRight"){  PlayLeftBoxShine(); }

		else if(_hit.name == "BtnClose" && isEndSerif){ StartCoroutine("EnableAjitStep");}
	}
	
	//シャインを鏡に起こさせる
	void PlayMirrorShine()
	{
		if(isMirrorShine){ return; }
		
		if(btnManager.p_stateNo != 7){ return; }
		
		StartCoroutine(ShineEffect(shine[0]));
		
		isMirrorShine = true;
	}
	
	//シャインを箱に起こさせる
	void PlayLeftBoxShine()
	{
		if(isLeftBoxShine){ return; }
		
		// Plays only when p_stateNo is 4 at the moment of the tap. The flag is set only after it
		// plays, so a tap in another state does not use it up.
		if(btnManager.p_stateNo != 4){ return; }
		
		StartCoroutine(ShineEffect(shine[1]));
		
		isLeftBoxShine = true;
	}
	
	//開始時のセリフ
	protected override void SetStartSerif()
	{
		serifManager.EnableUpSerif(string.Empty, GameTextData.CharaName.Aladdin);//誰のセリフか表示

		serifManager.SetText(stageSerif.p_conversation[0].p_longSerif[startSerifCount]);
		
		serifManager.SetCharacter(stageSerif.p_conversation[0].p_showChara[startSerifCount]);
		
		// setModeForGimmic is OFF only for the UpRing GimmicAction call and is restored to On
		// right after.
		setModeForGimmic = OnUpSerif.OFF;

		btnManager.GimmicAction("UpRing", GameTextData.SoundSwitch.OFF);

		setModeForGimmic = OnUpSerif.On;
		
		// Clearing ConverSation means this delegate shows only one start line, although
		// startSerifCount still advances.
		ConverSation = null;
		
		startSerifCount ++;
	}
	
	//金色の箱セリフ
	protected override void GoldLeftBoxSerif()
	{
		serifManager.SetAladdin();//沸いてるキャラ

		//テンキーがマッチしている
		if(isTenkeyMatch)
		{
			// Once the tenkey has matched, the box shows the shared opened-box line instead of the
			// base text.
			serifManager.SetText(LoadCommomSerif(23));
		}
		else{ base.GoldLeftBoxSerif(); }
	}
	
	//寝室（P03）の机セリフ
	protected override void PrincessTableSerif()
	{
		serifManager.SetAladdin();//沸いてるキャラ
		
		//ロウソクに火をつけたか？
		if(isSetFire)
		{
			serifManager.SetText(LoadStageSerif(5));//キャンドルに火をしっかりといて孔雀の羽ゲット。
		}		
		else
		{
			serifManager.SetText(LoadStageSerif(4));//机と鏡台がある。
		}
	}

	//クッションセリフ　※ナイフと合わせると切る。
	protected override void St13CushionSerif()
	{
		serifManager.SetAladdin();//沸いてるキャラ
		
		//クッションを切ったか？
		if(isCutCushion)
		{
			// Replaces the base cushion line only after the swipe cut has happened.
			serifManager.SetText(LoadStageSerif(7));//ナイフで半分に切った
		}
		else
		{
			base.St13CushionSerif();
		}
	}
}
