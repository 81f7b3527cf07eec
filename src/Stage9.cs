/*
 * Runs a room where five presses on box buttons are compared with the serialized answer. A match
 * disables the buttons and makes the box cover tappable. Opening the cover enables the magic stick
 * zoom, and using the stick on MouthRock clears the stage. A mismatch shows an error line for 0.8
 * s and resets the input. The opening dialogue steps through ConverSation as in Stage8.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
public class Stage9 : GameManager
{
	[SerializeField]
	private tk2dSprite[] shine;
	[SerializeField]
	private tk2dSprite mouthCoverRock;
	[SerializeField]
 	private tk2dSprite[] leftBoxBtn;
	[SerializeField]
	private tk2dSprite leftBoxCover;
	[SerializeField]
	private tk2dSprite zoomMagicStick;
	private int tapCount = 0;
	[SerializeField]
	private string[] answer;
	private bool isMatch;
	private bool isOpenLeftBox;
	private bool isGetMagicStick;
	private bool isMirrorShine;
	private bool isLeftBoxShine;
	private string[] playerAnswer = new string[5];
	private string[]	startSerif;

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
		if(_hit.name.Contains("LeftBoxBtn")){
			OperateBoxBtn(_hit);
		}else if(_hit.name == "LeftBoxCover"){
			OpenLeftBox(_hit);
		}else if(_hit.name == "ZoomStick"){
			ZoomMagicStick();
		}else if(_hit.name == "ItemStick"){
			GetMagicStick();
		}else if(_hit.name == "MouthRock"){
			UseMagicStick();
		}
	}


	private void OperateBoxBtn(Transform _hit)
	{
		// Substring(10) keeps what follows the ten-letter LeftBoxBtn prefix, so LeftBoxBtn3 gives
		// "3". It stays a string to compare with answer.
		string no = _hit.name.Substring(10);
		AudioController.Play("入力ボタン_テンキー");
		playerAnswer[tapCount] = no;
		// The fifth press (tapCount 4) triggers the check without incrementing. Only UnMatch
		// resets tapCount.
		if(tapCount == 4){
			AnswerChecker();
			return;
		}
		tapCount ++;
	}

	private void AnswerChecker()
	{
		// SequenceEqual requires answer to hold exactly five entries in this order.
		if(answer.SequenceEqual(playerAnswer)){
			Match();
		}else{
			StartCoroutine("UnMatch");
		}
	}

	private void Match()
	{
		AudioController.Play("正解音");
		for(int i=0;i<leftBoxBtn.Length;i++){
			leftBoxBtn[i].InVailCollider();
		}
		leftBoxCover.VailCollider();
		serifManager.SetText(LoadCommomSerif(23));
		isMatch = true;
	}

	private IEnumerator UnMatch()
	{
		string preText = serifManager.wordsText.text;
		AudioController.Play("キーエラー");
		// Input is blocked during the 0.8 s error so no press lands in a half-reset array.
		btnManager.EnableDefence();
		serifManager.SetText(LoadCommomSerif(24));
		yield return new WaitForSeconds(0.8f);
		tapCount = 0;
		for(int i=0;i<playerAnswer.Length;i++){
			playerAnswer[i] = string.Empty;
		}
		serifManager.SetText(preText);
		btnManager.DisableDefece();
	}

	private void OpenLeftBox(Transform _hit)
	{
		// The cover's collider is turned off so the box opens only once.
		_hit.InVailCollider();
		zoomMagicStick.Enable();
		leftBoxCover.SetSprite("up_5_box_03");
		OpenBgCaveLeftBox();
		isOpenLeftBox = true;
	}

	private void ZoomMagicStick()
	{
		btnManager.GimmicItemAction("up_cane");
	}

	private void GetMagicStick()
	{
		if(isGetMagicStick){
			return;
		}
		itemManager.ItemGetAction(0,zoomMagicStick);
		isGetMagicStick = true;
	}

	private void UseMagicStick()
	{
		if(itemManager.UseItemCheck("up_cane")){
			itemManager.UseItemViewDisable("up_cane");
			StageClear();
		}
	}

	protected override void TouchAction2D(Transform _hit)
	{
		if(_hit.name == "BtnLeft" || _hit.name == "BtnRight"){
			PlayLeftBoxShine();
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

	protected override void SetStartSerif()
	{
		serifManager.SetText(stageSerif.p_conversation[0].p_longSerif[startSerifCount]);
		serifManager.SetCharacter(stageSerif.p_conversation[0].p_showChara[startSerifCount]);
		if(startSerifCount == 0){
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty,GameTextData.CharaName.Aladdin);
			serifManager.EnabledAdbanceBtn();
		}else if(startSerifCount == GetSerifLength(0)){
			btnManager.GimmicAction("UpRing",GameTextData.SoundSwitch.OFF);
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			ConverSation = null;
		}
		startSerifCount ++;
	}

	protected override void GoldLeftBoxSerif()
	{
		serifManager.SetAladdin();
		if(isMatch){
			serifManager.SetText(LoadCommomSerif(23));
		}else{
			base.GoldLeftBoxSerif();
		}
	}
}
