/*
 * Stage 1 logic on top of GameManager: an opening conversation plays line by line, then touches
 * are routed by object name. Those touches inspect and pick up the pickaxe and break the prison
 * wall. Each wall piece hit while the pickaxe is in use disappears. The first and third breaks set
 * different lines, and the third reveals the hole whose link clears the stage. PrisonWallSerif
 * picks Aladdin's line from the same progress state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Stage1 : GameManager 
{	
	//ピッケル縮小画像
	[SerializeField] tk2dSprite zoomPickel;
	//柵を壊した場合の画像
	[SerializeField] tk2dSprite bgPrisonWallHole;
	//柵を壊した後穴をタッチして外に出れるカエンリンク
	[SerializeField] tk2dSprite gotoOutSide;
	//柵を壊した判定
	bool isBrokenWall;
	bool isGetPickel;
	int brokenCount;

	string[] startSerif;

	protected override void StartPerStage()
	{
		// The conversation delegate is first called 0.2 s later by LateSetSerif; each further call
		// advances one line until SetStartSerif clears the delegate.
		ConverSation = SetStartSerif;
		StartCoroutine("LateSetSerif");

	}

	IEnumerator LateSetSerif()
	{
		yield return new WaitForSeconds(0.2f);
		if(ConverSation != null)ConverSation();
	}

	protected override	void TouchAction(Transform _hit)
	{
		// _hit.nameの部分はタッチしたオブジェクトの名前で分岐する
		if (_hit.name.Contains("BrakePrisonWall") == true) BrakePrisonWall(_hit);
		else if(_hit.name == "ZoomPickel") ZoomPickel();
		else if(_hit.name == "ItemPickel") GetPickel();
		else if(_hit.name == "GotoOutSide") StageClear();
	}


	protected override void TouchAction2D(Transform _hit)
	{

	}



	void ZoomPickel()
	{
		btnManager.GimmicItemAction("up_ice_ax", GameTextData.SoundSwitch.ON);
	}

	void GetPickel()
	{
		if(isGetPickel == true) return;
		// isGetPickel makes the pickup one-time; repeat taps return early.
		itemManager.ItemGetAction(0, zoomPickel, GameTextData.SoundSwitch.ON, true);
		isGetPickel = true;
	}



	void BrakePrisonWall(Transform _hit)
	{
		//壊れていた場合はなにもしない
		if(isBrokenWall == true ) return;

		//ピックの使用フラグがONならば開放する。
		if(itemManager.UseItemCheck("up_ice_ax",false))
		{
			AudioController.Play("st_1_5_石が砕ける");

			//該当する柵を消す
			MyExtention.SetActive(_hit,false);

			brokenCount++;

			if(brokenCount == 1) serifManager.SetText(LoadStageSerif(3));
			
			if(brokenCount == 3)
			{
				isBrokenWall = true;
				itemManager.UseItemViewDisable("up_ice_ax");

				serifManager.SetText(LoadStageSerif(2));

				//穴を表示して
				MyExtention.Show(bgPrisonWallHole);
				//穴の方をタッチ有効化
				MyExtention.VailCollider(gotoOutSide);
			}
		}

		
	}


	


	protected override void SetStartSerif()
	{
		//スタート時と普通に立ち直るとき
		serifManager.SetText(stageSerif.p_conversation[0].p_longSerif[startSerifCount]);
		//表情変更
		serifManager.SetCharacter(stageSerif.p_conversation[0].p_showChara[startSerifCount]);


		//０番目にセリフの時はUIを生成している
		if(startSerifCount == 0)
		{
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty, GameTextData.CharaName.Aladdin);
			serifManager.EnabledAdbanceBtn();
		}

		//１番目終了処理
		else if(startSerifCount == GetSerifLength(0))
		{
			btnManager.GimmicAction("UpRing", GameTextData.SoundSwitch.OFF);
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			ConverSation = null;
		}


		startSerifCount++;
	}



	//柵の方に移動した場合のセリフ
	protected override void PrisonWallSerif()
	{


		serifManager.SetAladdin();

		// After the wall is broken the broken-wall line plays, after one or two breaks the partial
		// line plays, and otherwise the GameManager default is used.
		if(isBrokenWall) serifManager.SetText(LoadStageSerif(2));
		else if(!isBrokenWall && brokenCount >= 1)
		{ 
			serifManager.SetText(LoadStageSerif(3));
		}

		else base.PrisonWallSerif();
	}
}
