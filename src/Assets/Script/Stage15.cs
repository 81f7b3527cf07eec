/*
 * Runs a stage built around a necklace, two knives and a pearl-button code. The necklace is first
 * picked up and then cut with the small knife, which grants items 1 to 3. Items up_st_15_iteme_02
 * to 04 go into SetPearl slots 0 to 2, and once all three are set the pearl buttons become
 * tappable. Five button presses are compared with the serialized answer. A match enables the box
 * cover, whose opening shows the knife used on thief B to start the final line that lets
 * WordsClose clear the stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Stage15 : GameManager
{
	[SerializeField]
	private tk2dSprite[] shine;				//キラキラ → [0]鏡、[1]つまみ
	
	[SerializeField]
	private tk2dSprite bgSamllKinfe;		//BGの小ナイフ
	
	[SerializeField]
	private tk2dSprite zoomSamllKinfe;		//拡大された小ナイフ
	
	[SerializeField]
	private tk2dSprite zoomKinfe;			//拡大されたナイフ
	
	[SerializeField]
	private tk2dSprite zoomNeklace;			//拡大されたネックレス
	
	[SerializeField]
	private tk2dSprite[] setPear;			//くぼみにセットされる宝石
	
	[SerializeField]
	private tk2dSprite[] pearlBtn;			//パールのボタン
	
	[SerializeField]
	private tk2dSprite onCoverHint;			//箱のヒント
	
	[SerializeField]
	private GameObject coverCollider;		//箱のカバーのコライダー

	/// <summary>
	/// Counts filled slots; SetPearl treats 3 as complete.
	/// </summary>
	private int setCount;					//セットした宝石の数を管理する変数
	
	private bool isSetPearl;				//宝石をくぼみにセットしたか？
	
	/// <summary>
	/// Index into playerAnswer for the next press, from 0 to 4; UnMatch resets it to 0.
	/// </summary>
	private int tapCount;					//タップ数を管理する変数
	
	/// <summary>
	/// Compared with playerAnswer by SequenceEqual, so it must hold exactly five entries for a
	/// match to be possible.
	/// </summary>
	[SerializeField]
	private int[] answer;					//パズルの正解等を入れた変数
	
	private int[] playerAnswer = new int[5];//プレイヤーの回答を入れる変数
	
	private bool isMatch;					//パールのボタンの順番がマッチしたか？
	
	private bool isGetSamllKinfe;			//小ナイフを取ったか？
	
	private bool isGetNeklace;				//ネックレスを取ったか？
	
	private bool isCut;						//ねつ造のネックレスを切ったか？
	
	private bool isGetKinfe;				//ナイフを取ったか？
	
	private bool isMirrorShine;				//鏡がシャインしているか？
	
	private bool isLeftBoxShine;			//箱がシャインしているか？
	
	//開始時のセリフ
    private string[] startSerif;
	
	//スタートのセリフ設置
	protected override void StartPerStage()
	{
        ConverSation = SetStartSerif;
		StartCoroutine("LateSetSerif");
	}
	
	//スタート時のセリフをちょっと遅れて設置開始
	IEnumerator LateSetSerif()
	{
		yield return new WaitForSeconds(0.2f);
		
		if(ConverSation != null)
		{	
			ConverSation();
		}
	}

	protected override void TouchAction (Transform _hit)
	{	
		if(_hit.name == "RightBoxCover"){ OpenBox( _hit );}
		
		else if(_hit.name == "ZoomNeklace"){ ZoomNeklace(); }
		
		else if(_hit.name == "ZoomKinfe"){ ZoomKinfe(); }
		
		else if(_hit.name == "ItemNeklace"){ NeklaceAction(); }
		
		else if(_hit.name == "ItemKinfe"){GetKinfe(); }
		
		else if(_hit.name == "ZoomSmallKinfe"){ ZoomSamllKinfe(); }
		
		else if(_hit.name == "ItemSmallKinfe"){ GetSamllKinfe(); }
		
		else if(_hit.name.Contains("SetPearl")){ SetPearl( _hit );}
		
		else if(_hit.name.Contains("PearlBtn")){ OperatePearlBtn( _hit );}
		
		else if(_hit.name == "Character_ThiefB"){ AttackToThiefB(); }
	}
	
	void AttackToThiefB()
	{
		//ナイフを持っているか？
		if(itemManager.UseItemCheck("up_knife"))
		{
			// This conversation has one step: it shows line lastSerifCount of conversation 1,
			// clears itself and sets isEndLastSerif at once.
			ConverSation = ()=>{
				
				serifManager.EnableUpSerif(string.Empty, GameTextData.CharaName.Aladdin);
				
	   			serifManager.SetText(stageSerif.p_conversation[1].p_longSerif[lastSerifCount]);//最終の長いセリフ
				
				serifManager.SetCharacter(stageSerif.p_conversation[1].p_showChara[lastSerifCount]);

				ConverSation = null;

				isEndLastSerif = true;
			};
			
			ConverSation();
		}
	}
	
	//宝石をくぼみにセット
	void SetPearl( Transform _hit )
	{
		// The slot number is the text after the 8-character prefix SetPearl, so SetPearl2 gives 2.
		// A name with no number there makes int.Parse throw.
		int pearlNo = int.Parse(_hit.name.Substring(8));
		
		// Each slot accepts only its own item: slot 0 takes iteme_02, slot 1 iteme_03 and slot 2
		// iteme_04. A wrong pairing does nothing.
		if(pearlNo == 0 && itemManager.UseItemCheck("up_st_15_iteme_02"))
		{
			AudioController.Play("アイテムをくぼみにハメる。");

			itemManager.UseItemViewDisable("up_st_15_iteme_02");//使ったアイテムはアイテムビューから消す
			
			pearlBtn[pearlNo].Show();
			
			// Disabling the slot's collider keeps a slot from being counted twice.
			_hit.InVailCollider();
			
			setPear[pearlNo].Show();
			
			setCount ++;
		}
		else if(pearlNo == 1 && itemManager.UseItemCheck("up_st_15_iteme_03"))
		{
			AudioController.Play("アイテムをくぼみにハメる。");

			itemManager.UseItemViewDisable("up_st_15_iteme_03");//使ったアイテムはアイテムビューから消す
			
			pearlBtn[pearlNo].Show();
			
			_hit.InVailCollider();
			
			setPear[pearlNo].Show();
			
			setCount ++;
		}
		else if(pearlNo == 2 && itemManager.UseItemCheck("up_st_15_iteme_04"))
		{
			AudioController.Play("アイテムをくぼみにハメる。");

			itemManager.UseItemViewDisable("up_st_15_iteme_04");//使ったアイテムはアイテムビューから消す
			
			pearlBtn[pearlNo].Show();
			
			_hit.InVailCollider();
			
			setPear[pearlNo].Show();
			
			setCount ++;
		}
		
		// This check runs after every tap on a slot, so the buttons are enabled on the tap that
		// fills the third slot.
		if(setCount == 3)
		{
			for(int i=0; i< pearlBtn.Length;i++){ pearlBtn[i].VailCollider(); }
			
			isSetPearl = true;
		}
	}
	
	void OperatePearlBtn( Transform _hit )
	{
		// Uses the same 8-character prefix rule as SetPearl, so PearlBtn3 records 3.
		int checkNumber = int.Parse(_hit.name.Substring(8));
		
		playerAnswer[tapCount] = checkNumber;
		
		AudioController.Play("入力ボタン_テンキー");
		
		// The fifth press is stored at index 4 and triggers the check instead of advancing. For
		// example, presses 2, 0, 1, 1, 2 fill playerAnswer in that order before the comparison.
		if(tapCount == 4)
		{
			AnswerChecker();
		}
		else{ tapCount ++;}
	}
	
	void AnswerChecker()
	{
		if(answer.SequenceEqual(playerAnswer))
		{
			Match();
		}
		else{ StartCoroutine("UnMatch"); }
	}
	
	void Match()
	{
		AudioController.Play("正解音");

		serifManager.SetText(LoadCommomSerif(23));

		// The buttons are disabled so later presses cannot change playerAnswer after a match, and
		// the cover collider becomes tappable for OpenBox.
		for(int i=0; i< pearlBtn.Length;i++){ pearlBtn[i].InVailCollider(); }
		
		coverCollider.VailCollider();
		
		isMatch = true;
	}
    
    IEnumerator UnMatch()
    {
    	// The current text is saved so the error line can show for 0.8 seconds and the previous
    	// line can be restored afterwards.
    	string preText = serifManager.wordsText.text;
    	
    	AudioController.Play("キーエラー");

    	btnManager.EnableDefence();

    	serifManager.SetText(LoadCommomSerif(24));
    	
    	yield return new WaitForSeconds(0.8f);

    	// Input restarts from the first press with a zeroed answer.
    	tapCount = 0;

    	for( int i=0; i< playerAnswer.Length; i ++ )
    	{
    		playerAnswer[i] = 0;
    	}

    	serifManager.SetText(preText);

    	btnManager.DisableDefece();
    }

	//ネックレス拡大
	void ZoomNeklace()
	{
		btnManager.GimmicItemAction("up_st_15_iteme_01", GameTextData.SoundSwitch.ON);
	}

	//ナイフ拡大
	void ZoomKinfe()
	{
		btnManager.GimmicItemAction("up_knife", GameTextData.SoundSwitch.ON);
	}
	
	//小ナイフ拡大
	void ZoomSamllKinfe()
	{
		btnManager.GimmicItemAction("up_smallKinfe", GameTextData.SoundSwitch.ON);
	}

	//小ナイフ取得
	void GetSamllKinfe()
	{
		if(isGetSamllKinfe){ return; }
		
		itemManager.ItemGetAction(5,zoomSamllKinfe, GameTextData.SoundSwitch.ON, true);
		
		MyExtention.SetActive(bgSamllKinfe,false);
		
		isGetSamllKinfe = true;
	}
	
	//ネックレス取得
	void NeklaceAction()
	{
		// The same ItemNeklace object is used twice: the first tap picks it up, and later taps try
		// to cut it.
		if(isGetNeklace)
		{
			CutNeklace();
		}
		else{ GetNeklace(); }
	}
	
	//ネックレス取得
	void GetNeklace()
	{
		if(isGetNeklace){ return; }
		
		itemManager.ItemGetAction(0,zoomNeklace, GameTextData.SoundSwitch.ON, true);
		
		isGetNeklace = true;
	}
	
	//ネックレス削除
	void CutNeklace()
	{
		if(isCut){ return; }
		
		if(itemManager.UseItemCheck("up_smallKinfe"))
		{
			AudioController.Play("st_4_13_14_15_17_18_切る");

			itemManager.UseItemViewDisable("up_smallKinfe");
			
			itemManager.UseItemViewDisable("up_st_15_iteme_01");
			
			btnManager.GimmicItemClose();
			
			// Gives items 1, 2 and 3 in that order, with sound off.
			for(int i = 1; i< 4;i ++)
			{
				itemManager.ItemGet(i, GameTextData.SoundSwitch.OFF);
			}
			
			isCut = true;
		}
	}
	
	//ナイフ取得
	void GetKinfe()
	{
		if(isGetKinfe){ return; }
		
		itemManager.ItemGetAction(4,zoomKinfe, GameTextData.SoundSwitch.ON, true);
		
		isGetKinfe = true;
	}
	
	//箱を開く
	void OpenBox(Transform _hit)
	{
		_hit.InVailCollider();

		// The sprite is taken from the tapped cover itself, where Stage13 uses a serialized
		// reference.
		_hit.GetComponent<tk2dSprite>().SetSprite("up_5_box_03");
		
		OpenBgCaveRightBox();
		
		// The hint is hidden and the knife shown once the box is open.
		onCoverHint.SetActive(false);
		
		zoomKinfe.SetActive(true);
	}

	protected override void TouchAction2D( Transform _hit)
	{
		if(_hit.name == "BtnLeft"|| _hit.name == "BtnRight"){  PlayLeftBoxShine(); }
		
		else if(_hit.name == "WordsClose" && isEndLastSerif){  StageClear();}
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
		
		if(btnManager.p_stateNo != 4){ return; }
		
		StartCoroutine(ShineEffect(shine[1]));
		
		isLeftBoxShine = true;
	}
	
	//開始時のセリフ
	protected override void SetStartSerif()
	{
		serifManager.SetText(stageSerif.p_conversation[0].p_longSerif[startSerifCount]);
		
		serifManager.SetCharacter(stageSerif.p_conversation[0].p_showChara[startSerifCount]);

		// This delegate stays set and steps through conversation 0. The first call turns
		// setModeForGimmic OFF and the advance button on. The call whose counter equals
		// GetSerifLength(0) plays UpRing, restores the mode, turns the button off and clears
		// ConverSation.
		if(startSerifCount == 0)
		{
			setModeForGimmic = OnUpSerif.OFF;

			serifManager.EnableUpSerif(string.Empty, GameTextData.CharaName.Aladdin);

			serifManager.EnabledAdbanceBtn();
		}
		else if(startSerifCount == GetSerifLength(0))
		{
			btnManager.GimmicAction("UpRing", GameTextData.SoundSwitch.OFF);

			setModeForGimmic = OnUpSerif.On;

			serifManager.DisabledAdbanceBtn();
			
			ConverSation = null;
		}
		
		startSerifCount ++;
	}

    //祖母の箱
    protected override void GoldRightBoxSerif()
    {
		// isMatch is set by Match after the pearl code is entered correctly.
		if(isMatch)	//パールのボタンがマッチした
		{
			serifManager.SetText(LoadCommomSerif(23));
		}
		else{ base.GoldLeftBoxSerif();}
    }
}
