/*
 * Runs a stage room on top of GameManager, routing taps by object name. In the tea puzzle, the
 * teapot and cup are picked up, the cup is placed on SetCup, and a later tap passes the teapot
 * check and plays a pouring fade. In the chain puzzle, each JudgeDirectionEndPos call judges a
 * swipe against a per-step threshold, and five results are compared with the fixed sequence in
 * tureAnswer. A match frees the key, and using the key on the door clears the stage. The opening
 * dialogue runs 0.2 s after start through the ConverSation delegate.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Stage7 : GameManager
{
	[SerializeField]
	private tk2dSprite[]	shine;
	[SerializeField]
	private tk2dSprite keyChain;
	[SerializeField]
	private tk2dSpriteAnimator	chainAnime;
	[SerializeField]
	private tk2dSprite	inSideTeaPot;
	[SerializeField]
	private tk2dSprite[] inPotTea;
	[SerializeField]
	private tk2dSprite flowTea;
	[SerializeField]
	private tk2dSprite flowingTeaPot;
	[SerializeField]
	private tk2dSprite inCupTea;
	[SerializeField]
	private tk2dSprite bgCup;
	[SerializeField]
	private tk2dSprite bgSetCup;
	[SerializeField]
	private tk2dSprite zoomCup;
	[SerializeField]
	private tk2dSprite bgTeaPot;
	[SerializeField]
	private tk2dSprite zoomTeaPot;
	[SerializeField]
	private tk2dSprite zoomKey;

	private bool isGetTeaPot = false;
	private bool isGetCup = false;
	private bool isSetCup = false;
	private bool isFlowTea = false;
	[SerializeField]
	private float[] judgeDirection;
	[SerializeField]
	private int		judgeCount;
	private bool	isClearKey;
	private bool	isGetKey;
	private bool	isMirrorShine;
	private bool	isLeftBoxShine;
	private string[] startSerif;
	/// <summary>
	/// One letter per step. A step that does not pass its threshold keeps a null or empty entry, so
	/// the final SequenceEqual fails.
	/// </summary>
	private string[] judge = new string[5];
	private string[] tureAnswer = {
		"R",
		"L",
		"R",
		"R",
		"R",
	};

	/// <summary>
	/// LateSetSerif checks ConverSation again because it may be cleared during the 0.2 s wait.
	/// </summary>
	protected override void StartPerStage()
	{
		ConverSation = SetStartSerif;
		StartCoroutine("LateSetSerif");
	}

	private IEnumerator LateSetSerif()
	{
		yield return new WaitForSeconds(0.2f);
		if(ConverSation != null){
			ConverSation();
		}
	}

	protected override void TouchAction(Transform _hit)
	{
		if(_hit.name == "ZoomKey"){
			ZoomKey();
		}else if(_hit.name == "ItemKey"){
			GetKey();
		}else if(_hit.name.Contains("DoorKey")){
			// Contains matches any object whose name includes DoorKey.
			UseKey(_hit);
		}else if(_hit.name == "InSideTeaPot"){
			// Tapping the open inside view hides it. The view only opens once the teapot is held.
			SwitchTeaPotView(false);
		}else if(_hit.name == "ZoomCup"){
			ZoomCup();
		}else if(_hit.name == "ItemCup"){
			GetCup();
		}else if(_hit.name == "ZoomTeaPot1"){
			ZoomTeaPot();
		}else if(_hit.name == "ItemTeaPot"){
			TapItemTeaPotAction();
		}else if(_hit.name == "SetCup"){
			SetCupAction(_hit);
		}
	}

	protected override void TouchAction2D(Transform _hit)
	{
		if(_hit.name == "BtnLeft" || _hit.name == "BtnRight"){
			PlayLeftBoxShine();
		}
	}

	private void ZoomTeaPot()
	{
		btnManager.GimmicItemAction("up_8_teapot_02");
	}

	private void GetTeaPot()
	{
		if(isGetTeaPot){
			return;
		}
		// The background teapot is hidden so it cannot be tapped again, and isGetTeaPot is a
		// second guard.
		itemManager.ItemGetAction(0,zoomTeaPot);
		MyExtention.SetActive(bgTeaPot,false);
		isGetTeaPot = true;
	}

	private void SwitchTeaPotView(bool _swich)
	{
		if(!isGetTeaPot){
			return;
		}
		MyExtention.SetActive(inSideTeaPot,_swich);
	}

	/// <summary>
	/// The first tap picks up the teapot; later taps open its inside view.
	/// </summary>
	private void TapItemTeaPotAction()
	{
		if(isGetTeaPot){
			SwitchTeaPotView(true);
		}else{
			GetTeaPot();
		}
	}

	private void ZoomCup()
	{
		btnManager.GimmicItemAction("up_teacup_01");
	}

	private void GetCup()
	{
		if(isGetCup){
			return;
		}
		itemManager.ItemGetAction(2,zoomCup);
		MyExtention.SetActive(bgCup,false);
		isGetCup = true;
	}

	/// <summary>
	/// Order matters: the first passing tap places the cup, and only a later tap that passes the
	/// teapot check pours. After pouring, further taps do nothing.
	/// </summary>
	private void SetCupAction(Transform _hit)
	{
		if(isFlowTea){
			return;
		}
		if(itemManager.UseItemCheck("up_8_teapot_02") && isSetCup){ 	//ティーポットに入っていた紅茶を注ぐ
			FlowTea(_hit);
		}else if(!isSetCup){	
			SetCup(_hit);	//カップのテクスチャを被せる	
		}
	}

	private void SetCup(Transform _hit)
	{
		if(isSetCup){
			return;
		}
		if(itemManager.UseItemCheck("up_teacup_01")){
			itemManager.UseItemViewDisable("up_teacup_01");
			_hit.Show();
			MyExtention.Show(bgSetCup);
			isSetCup = true;
		}
	}

	private void FlowTea(Transform _hit)
	{
		if(!isSetCup){
			return;
		}
		if(itemManager.UseItemCheck("up_8_teapot_02"))
		{
			MyExtention.InVailCollider(_hit);	 //SetCupを操作不能にする
			for(int i=0;i<inPotTea.Length;i++){
				MyExtention.SetActive(inPotTea[i],false);	//茶葉とティーポットに入る紅茶を消す
			}
			StartCoroutine("FlowingTeaAnime");	//ティーポットアニメをPlay
			isFlowTea = true;
		}
	}

	/// <summary>
	/// Input is blocked while the pot and stream fade in. After 0.6 s the cup tea fades in and the
	/// pot and stream fade out. The block is lifted as soon as those last fades start, not when
	/// they finish.
	/// </summary>
	private IEnumerator FlowingTeaAnime()
	{
		btnManager.EnableDefence();
		StartCoroutine(MyEffect.AlphaFade(flowingTeaPot,0.3f,255));
		StartCoroutine(MyEffect.AlphaFade(flowTea,0.3f,255));
		yield return new WaitForSeconds(0.6f);
		StartCoroutine(MyEffect.AlphaFade(inCupTea,0.3f,255));
		StartCoroutine(MyEffect.AlphaFade(flowingTeaPot,0.6f,0));
		StartCoroutine(MyEffect.AlphaFade(flowTea,0.6f,0));
		btnManager.DisableDefece();
	}

	/// <summary>
	/// Empty override, so whatever the base does here is replaced with nothing.
	/// </summary>
	protected override void JudgeSwipe()
	{
	}

	private void DisableFillter()
	{
		btnManager.DisableDefece ();
	}

	/// <summary>
	/// judgeCount advances even when the swipe misses the threshold, leaving that step unset.
	/// Example: with judgeDirection[1] = -20 and direction.x = -50, step 1 becomes L.
	/// </summary>
	private void JudgeLeftSide()
	{
		if(direction.x < judgeDirection[judgeCount]){	//Left
			judge[judgeCount] = "L";
			chainAnime.Play();
			btnManager.EnableDefence();	
			// Input is blocked for 0.16 s while the chain animation plays.
			Invoke("DisableFillter",0.16f);
		}
		judgeCount++;
	}

	private void JudgeRightSide()
	{
		if(direction.x > judgeDirection[judgeCount]) {	//Right
			judge[judgeCount] = "R";
			chainAnime.Play();
			btnManager.EnableDefence();
			Invoke("DisableFillter",0.16f);
		}
		judgeCount++;

	}

	/// <summary>
	/// Only step 1 is judged as left and every other step as right, which lines up with the single
	/// L at index 1 of tureAnswer.
	/// </summary>
	protected override void JudgeDirectionEndPos()
	{
		if(judgeCount == 1){
			JudgeLeftSide();
		}else{
			JudgeRightSide();
		}
		// After steps 0 to 4, input stays blocked while the answer is checked; Match or UnMatch
		// lifts the block.
		if(judgeCount == 5){
			btnManager.EnableDefence();
			AnswerChecker();
			return;
		}
	}

	private void AnswerChecker()
	{
		if(tureAnswer.SequenceEqual(judge)){
			Match();
		}else{
			StartCoroutine("UnMatch");
		}
	}

	private void Match()
	{
		AudioController.Play("正解音");
		MyExtention.SetActive(keyChain,false);
		zoomKey.VailCollider();
		serifManager.SetText(LoadStageSerif(1));
		btnManager.DisableDefece();
		isClearKey = true;
	}

	/// <summary>
	/// Saves the current dialogue and shows the error line for 0.8 s. It then clears every
	/// judgement and judgeCount so the five steps restart, and restores the saved text.
	/// </summary>
	private IEnumerator UnMatch()
	{
		string preText = serifManager.wordsText.text;
		AudioController.Play("キーエラー");
		serifManager.SetText(LoadStageSerif(2));
		yield return new WaitForSeconds(0.8f);
		for(int i=0;i<judge.Length;i++){ 
			judge[i]= string.Empty;
		}
		judgeCount = 0;
		serifManager.SetText(preText);
		btnManager.DisableDefece();
	}

	private void ZoomKey()
	{
		btnManager.GimmicItemAction("up_st_5_key");
	}

	private void GetKey()
	{
		if(isGetKey){
			return;
		}
		isGetKey = true;
		itemManager.ItemGetAction(1,zoomKey);
	}

	private void UseKey(Transform _hit)
	{
		if(itemManager.UseItemCheck("up_st_5_key")){
			itemManager.UseItemViewDisable("up_st_5_key");
			_hit.SetActive(false);
			StageClear();
		}
	}

	private void PlayMirrorShine()
	{
		if(isMirrorShine){
			return;
		}
		if(btnManager.p_stateNo != 7){
			return;
		}
		StartCoroutine(ShineEffect(shine[0]));
		isMirrorShine = true;
	}

	private void PlayLeftBoxShine()
	{
		if(isLeftBoxShine){
			return;
		}
		if(btnManager.p_stateNo != 4){
			return;
		}
		StartCoroutine(ShineEffect(shine[1]));
		isLeftBoxShine = true;
	}

	/// <summary>
	/// Shows only the line at startSerifCount. It opens the ring gimmick silently while
	/// setModeForGimmic is OFF, then clears ConverSation so the deferred call does not repeat.
	/// </summary>
	protected override void SetStartSerif()
	{
		serifManager.EnableUpSerif(string.Empty,GameTextData.CharaName.Aladdin);
		serifManager.SetText(stageSerif.p_conversation[0].p_longSerif[startSerifCount]);
		serifManager.SetCharacter(stageSerif.p_conversation[0].p_showChara[startSerifCount]);
		setModeForGimmic = OnUpSerif.OFF;		
		btnManager.GimmicAction("UpRing",GameTextData.SoundSwitch.OFF);
		setModeForGimmic = OnUpSerif.On;
		ConverSation = null;
		startSerifCount ++;
	}

	protected override void GoldLeftBoxSerif()
	{
		serifManager.SetAladdin();
		if(isClearKey && !isGetKey){
			serifManager.SetText(LoadStageSerif(1));
		}else if(isGetKey){
			base.GoldLeftBoxSerif();
		}else{
			serifManager.SetText(LoadStageSerif(0));
		}
	}

	protected override void St7TeaPotSerif()
	{
		serifManager.SetAladdin();
		if(isFlowTea){
			serifManager.SetText(LoadStageSerif(5));
		}else{
			base.St7TeaPotSerif();
		}
	}
}
