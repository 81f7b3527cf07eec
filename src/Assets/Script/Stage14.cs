/*
 * Runs a stage where a cloth, a sword handle and a sword blade are collected, the two sword parts
 * combined, and a thief defeated to finish. TouchAction routes 3D taps by object name to pickup,
 * zoom, combine and wipe handlers. The inherited dialogue hooks ThiefASerif and MarketBoxSerif are
 * overridden to react to progress. A tenkey match enables the box cover collider, and opening the
 * box enables the blade. Combining both parts yields the finished sword. Using the sword on thief
 * A starts a multi-line ending conversation that sets isEndLastSerif, so the WordsClose button
 * calls StageClear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage14 : GameManager
{
	[SerializeField]
	private tk2dSprite[] shine;				//キラキラ → [0]鏡、[1]つまみ
	
	[SerializeField]
	private tk2dSprite zoomCloth;			//拡大された布
	
	[SerializeField]
	private tk2dSprite bgCloth;				//BGの布
	
	[SerializeField]
	private tk2dSprite zoomHandle;			//拡大された剣の持ち手
	
	[SerializeField]
	private tk2dSprite zoomSowrd;			//拡大された剣の刃
	
	[SerializeField]
	private tk2dSprite tenkeyBoxCover;		//箱の前に表示されているカバー
	
	/// <summary>
	/// Enabled by MatchTenkey once the code matches.
	/// </summary>
	[SerializeField]
	private GameObject coverCollider;		//箱のカバーのコライダー
	
	[SerializeField]
	private tk2dSprite bgTheifA;			//BGの盗賊A
	
	[SerializeField]
	private tk2dSprite bgFlowTea;			//液体
	
	private bool isCoalesceHandle;			//接近させた持ち手か？
	
	private bool isCoalesceSowrd;			//接近させた刃か？
	
	private bool isGetCloth;				//布をゲットしたか？

	private bool isGetHandle;				//剣の持ち手をゲットしたか？

	private bool isGetSowrd;				//剣の刃をゲットしたか？
	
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
		// SetHandle leads to CoalesceSowrd, which requires up_st_14_sword_02. SetSowrd leads to
		// CoalesceHandle, which requires up_st_14_sword_01.
		if(_hit.name == "OpenMarketBox"){ OpenBox( _hit ); }
		
		else if(_hit.name == "ZoomCloth"){ ZoomCloth(); }
		
		else if(_hit.name == "ZoomSowrdHandle"){ ZoomHandle(); }
		
		else if(_hit.name == "ZoomSowrd"){ ZoomSowrd(); }
		
		else if(_hit.name == "ItemCloth"){ GetCloth( ); }
		
		else if(_hit.name == "ItemSowrdHandle"){ GetHandle( _hit );}
		
		else if(_hit.name == "ItemSowrd"){ GetSowrd(_hit); }
		
		else if(_hit.name == "SetHandle"){ CoalesceSowrd(); }
		
		else if(_hit.name == "SetSowrd"){ CoalesceHandle(); }
		
		else if(_hit.name == "FlowTea"){ ClearUpTable( _hit ); }
	}
	
	//盗賊を打ち倒す
	void ConquestThief()
	{
		if(itemManager.UseItemCheck("items_st_14_sword"))
		{
			// The thief is hidden before the conversation starts.
			MyExtention.SetActive(bgTheifA,false);

			ConverSation = ()=>{

	   			serifManager.SetText(stageSerif.p_conversation[1].p_longSerif[lastSerifCount]);//最終の長いセリフ
				
				serifManager.SetCharacter(stageSerif.p_conversation[1].p_showChara[lastSerifCount]);
				
				// The first line turns setModeForGimmic OFF and the advance button on. When the
				// counter reaches GetSerifLength(1), the mode is restored, the button turned off,
				// isEndLastSerif set and the delegate cleared. The text at that index is shown
				// before this check, so conversation 1 must hold an entry there.
				if(lastSerifCount == 0)
				{
					setModeForGimmic = OnUpSerif.OFF;

					serifManager.EnableUpSerif(string.Empty, GameTextData.CharaName.Aladdin);

					serifManager.EnabledAdbanceBtn();

				}
				else if(lastSerifCount == GetSerifLength(1))
				{
					setModeForGimmic = OnUpSerif.On;

					serifManager.DisabledAdbanceBtn();
					
					isEndLastSerif = true;

					ConverSation = null;
				}

				lastSerifCount ++;
			};
			
			ConverSation();
		}
	}

	//持ち手を接近させるアイテムを使う
	void CoalesceHandle()
	{
		if(isCoalesceHandle){ return;}
		
		//剣の刃を使う
		if(itemManager.UseItemCheck("up_st_14_sword_01"))
		{	
			// Both halves are removed whichever one is used, then item 3 is given and shown
			// zoomed. The two Coalesce methods differ only in which part must be selected and
			// which flag they set.
			itemManager.UseItemViewDisable("up_st_14_sword_02");//使ったアイテムはアイテムビューから消す
			
			itemManager.UseItemViewDisable("up_st_14_sword_01");//使ったアイテムはアイテムビューから消す
			
			btnManager.GimmicItemClose();//後処理
			
			itemManager.ItemGet(3, GameTextData.SoundSwitch.OFF);
			
			btnManager.GimmicItemAction("items_st_14_sword",GameTextData.SoundSwitch.OFF);
			
			isCoalesceHandle = true;
		}
	}
	
	//刃を接近させるアイテムを使う
	void CoalesceSowrd()
	{
		if(isCoalesceSowrd){ return;}
		
		//剣の持ち手を使う
		if(itemManager.UseItemCheck("up_st_14_sword_02"))
		{	
			itemManager.UseItemViewDisable("up_st_14_sword_02");//使ったアイテムはアイテムビューから消す
			
			itemManager.UseItemViewDisable("up_st_14_sword_01");//使ったアイテムはアイテムビューから消す
			
			btnManager.GimmicItemClose();//後処理
			
			itemManager.ItemGet(3, GameTextData.SoundSwitch.OFF);
			
			btnManager.GimmicItemAction("items_st_14_sword",GameTextData.SoundSwitch.OFF);
			
			isCoalesceSowrd = true;
		}
	}	
		
	//拭いて、マスターの指紋が見つける
	void ClearUpTable( Transform _hit )
	{	
		if(itemManager.UseItemCheck("up_st_14_cloth"))
		{
			// The sprite is taken from the tapped object, so the spill itself fades to alpha 0
			// over 0.5 seconds.
			tk2dSprite currSprite = _hit.GetComponent<tk2dSprite>();
			
			AudioController.Play("st_14_22_拭き取る");
			
			itemManager.UseItemViewDisable("up_st_14_cloth");
			
			btnManager.EnableDefence();
			
			StartCoroutine(MyEffect.AlphaFade(currSprite,0.5f,0f,
			()=>{
				
				// Only after the fade finishes are the background spill deactivated and the
				// defence released.
				MyExtention.SetActive(bgFlowTea,false);
				
				btnManager.DisableDefece();
			}
			));
		}
	}
	
	//テンキーボタンの数値を更新する
	protected override void UpTenkeyNumber( int _no )
	{
		AudioController.Play("入力ボタン_テンキー");
		
		tapTenkeyCount[_no] ++;
		
		// The digit cycles from 0 to 9: a tap on 9 makes it 10, which wraps to 0. The sprite name
		// therefore runs from alphabet_00 to alphabet_09.
		if(tapTenkeyCount[_no] == 10){ tapTenkeyCount[_no] = 0; }
		
		tenkeyNumber[_no].SetSprite("alphabet_0"+ tapTenkeyCount[_no]);
				
		// Every tap rechecks the full code through the base class.
		AnswerCheckForTenkey();
	}
	
	protected override void MatchTenkey()
	{
		base.MatchTenkey();
		
		base.TenkeyInVail();
				
		coverCollider.VailCollider();
		
		serifManager.SetText(LoadCommomSerif(23));//　「箱が開いた！」
	}

	//クロス拡大
	void ZoomCloth()
	{
		btnManager.GimmicItemAction("up_st_14_cloth", GameTextData.SoundSwitch.ON);
	}
	
	//持ち手拡大
	void ZoomHandle()
	{
		btnManager.GimmicItemAction("up_st_14_sword_02", GameTextData.SoundSwitch.ON);
	}
	
	//刃拡大
	void ZoomSowrd()
	{
		btnManager.GimmicItemAction("up_st_14_sword_01", GameTextData.SoundSwitch.ON);
	}


	//クロス取得
	void GetCloth()
	{
		if(isGetCloth){ return; }
		
		itemManager.ItemGetAction(2,zoomCloth, GameTextData.SoundSwitch.ON, true);
		
		// Besides granting the item, the background cloth is hidden.
		MyExtention.SetActive(bgCloth,false);
		
		isGetCloth = true;
	}
	
	//剣の持ち手取得
	void GetHandle(Transform _hit)
	{
		if(isGetHandle){ return; }
		
		// The handle and blade pickups disable their own collider as well as setting a flag; the
		// cloth pickup relies on its flag alone.
		_hit.InVailCollider();
		
		itemManager.ItemGetAction(0,zoomHandle, GameTextData.SoundSwitch.ON, true);

		isGetHandle = true;
	}
	
	//剣の刃取得
	void GetSowrd(Transform _hit)
	{
		if(isGetSowrd){ return; }
		
		_hit.InVailCollider();
		
		itemManager.ItemGetAction(1,zoomSowrd, GameTextData.SoundSwitch.ON, true);
		
		isGetSowrd = true;
	}
	
	//箱を開ける
	void OpenBox( Transform _hit )
	{
		// Disabling the tapped collider keeps the box from being broken open twice; enabling
		// zoomSowrd is what makes the blade reachable.
		_hit.InVailCollider();

		tenkeyBoxCover.SetSprite("up_7_box_02");	//箱をヒビ割れさせる
		
		OpenBgMarketBox();							//市場の箱を開いて、銅像を表示
		
		zoomSowrd.Enable();							//銅像の上にある剣をタップ可能にさせる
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
		serifManager.EnableUpSerif(string.Empty, GameTextData.CharaName.Aladdin);//誰のセリフか表示

		serifManager.SetText(stageSerif.p_conversation[0].p_longSerif[startSerifCount]);
		
		serifManager.SetCharacter(stageSerif.p_conversation[0].p_showChara[startSerifCount]);
		
		setModeForGimmic = OnUpSerif.OFF;

		btnManager.GimmicAction("UpRing", GameTextData.SoundSwitch.OFF);

		setModeForGimmic = OnUpSerif.On;
		
		ConverSation = null;
		
		startSerifCount ++;
	}
	
	//盗賊Aセリフ
	protected override void ThiefASerif()
	{
		//剣を装備していたら、勝利になる
		if(itemManager.UseItemCheck("items_st_14_sword"))
		{
			// With the sword selected, the thief dialogue is replaced by ConquestThief, which
			// checks the same item again before acting.
			ConquestThief();
		}
		else{ base.ThiefASerif(); }
	}
	
	//市場の箱セリフ
	protected override void MarketBoxSerif()
	{
		serifManager.SetAladdin();
		
		//テンキーがマッチしている
		if(isTenkeyMatch)
		{
			serifManager.SetText(LoadCommomSerif(23));//　「箱が開いた！」
		}
		else{ base.MarketBoxSerif(); }
	}

}
