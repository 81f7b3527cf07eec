/*
 * Runs one stage by routing taps on named colliders to zooms and pickups for a knife, an apple and
 * a key, to the left box cover, and to the door. The first tap on the apple picks it up; later
 * taps cut it while the knife is selected. Box digits advance through UpTenkeyNumber and are
 * checked by the inherited AnswerCheckForTenkey. A match enables the cover, opening the cover
 * reveals the key, and using the key on the door calls StageClear. The start dialogue shows one
 * line per SetStartSerif call until ConverSation is cleared.
 */
using UnityEngine;
using System.Collections;

public class Stage17 : GameManager {

	#region SerializeField

	[SerializeField]
	private tk2dSprite[] shine;

	[SerializeField]
	private tk2dSprite zoomKinfe;

	[SerializeField]
	private tk2dSprite bgApple;

	[SerializeField]
	private tk2dSprite zoomApple;

	/// <summary>
	/// 分割されたアイテムの沼
	/// </summary>
	[SerializeField]
	private tk2dSprite itemApple;
		
	[SerializeField]
	private tk2dSprite zoomKey;

	[SerializeField]
	private tk2dSprite boxCover;

	#endregion

	#region private変数

	private bool isCut;

	private bool isGetApple;

	private bool isGetKinfe;

	private bool isGetKey;

	/// <summary>
	/// ミラーの光エフェクトが再生されていればtrue
	/// </summary>
	private bool isMirrorShine;

	/// <summary>
	/// 左の箱カバー演出が再生されていればtrue
	/// </summary>
	private bool isLeftBoxShine;

	/// <summary>
	/// スタート時の台詞を格納する
	/// </summary>
	private string[] startSerif;

	#endregion

	#region 継承メソッド

	/// <summary>
	/// ステージ事初期化処理
	/// </summary>
	protected override void StartPerStage() {
		ConverSation = SetStartSerif;
		StartCoroutine("LateSetSerif");
	}

	/// <summary>
	/// SetStartSerif keeps ConverSation set until the last line, so only the first line is shown
	/// from here, 0.2 seconds after start.
	/// </summary>
	private IEnumerator LateSetSerif(){
		yield return new WaitForSeconds(0.2f);

		if(ConverSation != null){
			ConverSation();
		}
	}

	/// <summary>
	/// タッチ時の処理
	/// </summary>
	protected override void TouchAction(Transform _hit) {
		if(_hit.name == "ZoomKinfe"){
			ZoomKinfe();
		}
		else if(_hit.name == "ZoomApple"){
			ZoomApple();
		}
		else if(_hit.name == "ItemApple"){
			TapAppleAction();
		}
		else if(_hit.name == "ItemKinfe"){
			GetKinfe();
		}
		else if(_hit.name == "AjitLeftBoxCover"){
			OpenBox(_hit);
		}
		else if(_hit.name == "ZoomKey"){
			ZoomKey();
		}
		else if(_hit.name == "ItemKey"){
			GetKey();
		}
		else if(_hit.name.Contains("DoorKey")){
			OpenKey( _hit );
		}
	}

	private void OpenKey(Transform _hit){
		if(itemManager.UseItemCheck("up_st_5_key", false)){

			itemManager.UseItemViewDisable("up_st_5_key");

			_hit.SetActive(false);

			StageClear();
		}
	}

	private void ZoomApple(){
		btnManager.GimmicItemAction("up_apple_01" , GameTextData.SoundSwitch.ON);
	}

	private void ZoomKinfe(){
		btnManager.GimmicItemAction("up_smallKinfe" , GameTextData.SoundSwitch.ON);
	}

	private void ZoomKey(){
		btnManager.GimmicItemAction("up_st_5_key" , GameTextData.SoundSwitch.ON);
	}

	private void TapAppleAction(){
		// Picking up comes first; once the apple is held, taps try to cut it instead.
		if(isGetApple){
			CutApple();
		}else{
			GetApple();
		}
	}

	private void CutApple(){
		if(isCut)
			return;
		
		// The cut needs the knife as the selected item. The knife is then consumed, the apple
		// sprite changes, and the held apple changes state from up_apple_01 to up_apple_02. After
		// isCut is set, St17BlueAppleSerif shows the cut line.
		if(itemManager.UseItemCheck("up_smallKinfe", false)){
			AudioController.Play("st_4_13_14_15_17_18_切る");
			itemManager.UseItemViewDisable("up_smallKinfe");

			itemApple.SetSprite("up_apple_02");

			itemManager.ChangeItemState("up_apple_01" , "up_apple_02");

			serifManager.SetText(LoadStageSerif(2));

			isCut = true;
		}
	}

	private void GetApple(){
		if(isGetApple)
			return;
		
		itemManager.ItemGetAction(1, zoomApple , GameTextData.SoundSwitch.ON , true);

		bgApple.SetActive(false);

		isGetApple = true;
	}

	private void GetKinfe(){
		if(isGetKinfe)
			return;
		
		itemManager.ItemGetAction(0, zoomKinfe , GameTextData.SoundSwitch.ON , true);

		isGetKinfe = true;
	}

	private void GetKey(){
		if(isGetKey)
			return;
		
		itemManager.ItemGetAction(2, zoomKey , GameTextData.SoundSwitch.ON , true);

		isGetKey = true;
	}

	// 宝箱の数字を上げる
	protected override void UpTenkeyNumber(int _no){
		AudioController.Play("入力ボタン_テンキー");
			
		// Each tap advances one digit and wraps 9 to 0. The sprite name is the prefix plus the
		// digit, so 7 gives "alphabet_07". Every tap rechecks the whole code.
		tapTenkeyCount[_no]++;
		if(tapTenkeyCount[_no] == 10){
			tapTenkeyCount[_no] = 0;
		}

		tenkeyNumber[_no].SetSprite("alphabet_0" + tapTenkeyCount[_no]);

		AnswerCheckForTenkey();
	}

	/// <summary>
	/// 数字が一致した時
	/// </summary>
	protected override void MatchTenkey(){
		// The base handling runs first; after it, the keypad is disabled and the cover collider is
		// enabled so that OpenBox can be reached.
		base.MatchTenkey();
		TenkeyInVail();
		boxCover.VailCollider();

		serifManager.SetText(LoadCommomSerif(23));
	}

	/// <summary>
	/// 宝箱を開ける
	/// </summary>
	private void OpenBox(Transform _hit){
		// The collider is removed first so the box opens only once, and the key becomes visible
		// inside.
		_hit.InVailCollider();
		OpenBgAjitLeftBox();
		boxCover.SetSprite("up_5_box_03");
		zoomKey.SetActive(true);
	}

	#endregion

	#region 継承メソッド2D

	protected override void TouchAction2D(Transform _hit) {


		// Either arrow button can trigger the left box shine, but PlayLeftBoxShine plays it only
		// in view state 4 and only once.
		if(_hit.name == "BtnLeft" 
			|| _hit.name == "BtnRight"){
			PlayLeftBoxShine();
		}
	}

	#endregion

	#region private Method2D

	/// <summary>
	/// ミラーの光を再生
	/// </summary>
	private void PlayMirrorShine(){
		if(isMirrorShine)
			return;

		// ミラーが左の時のみ再生
		if(btnManager.p_stateNo != 7)
			return;

		StartCoroutine(ShineEffect(shine[0]));
		isMirrorShine = true;
	}

	private void PlayLeftBoxShine(){
		if(isLeftBoxShine)
			return;

		if(btnManager.p_stateNo != 4)
			return;

		StartCoroutine(ShineEffect(shine[1]));
		isLeftBoxShine = true;
	}

	#endregion

	#region 台詞

	/// <summary>
	/// ゲームスタート時の台詞
	/// </summary>
	protected override void SetStartSerif(){
		// The line at startSerifCount is always shown first. The count-0 call opens the upper
		// panel with its advance button, and the call where the count equals GetSerifLength(0)
		// closes the sequence. If that length is 3, counts 0 to 3 show four lines and the fourth
		// call clears ConverSation.
		serifManager.SetText(stageSerif.p_conversation[0].p_longSerif[startSerifCount]);
		serifManager.SetCharacter(stageSerif.p_conversation[0].p_showChara[startSerifCount]);

		if(startSerifCount == 0){
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty , GameTextData.CharaName.Aladdin);
			serifManager.EnabledAdbanceBtn();
		}else if(startSerifCount == GetSerifLength(0)){
			// 最後の台詞
			btnManager.GimmicAction("UpRing" , GameTextData.SoundSwitch.OFF);
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			ConverSation = null;
		}
		startSerifCount++;
	}

	protected override void St17BlueAppleSerif(){
		if(isCut){
			serifManager.SetText(LoadStageSerif(2));
		}else{
			base.St17BlueAppleSerif();
		}
	}

	protected override void AjitLeftBoxSerif(){
		serifManager.SetAladdin();

		// isTenkeyMatch comes from the base class and switches this box to the solved line.
		if(isTenkeyMatch){
			serifManager.SetText(LoadCommomSerif(23));
		}else{
			base.AjitLeftBoxSerif();
		}
	}

	protected override void AjitFloorSerif(){
		serifManager.SetAladdin();
		serifManager.SetText(LoadStageSerif(3));
	}

	#endregion


}
