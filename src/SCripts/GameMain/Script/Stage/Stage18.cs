/*
 * Runs one stage by routing taps on named colliders to pickups and zooms for a two-part leaf, a
 * jewel and a sword, to a jewel socket, the left box cover, and a character. One leaf pickup gives
 * both halves. Tapping one half while the other half is selected replaces them with the joined
 * leaf. Box digits advance through UpTenkeyNumber; a match enables the cover, and opening the
 * cover reveals the sword. Tapping the character with the sword selected calls StageClear. Extra
 * serif overrides show further conversations in the upper panel.
 */
using UnityEngine;
using System.Collections;

public class Stage18 : GameManager {

	#region SerializeField

	[SerializeField]
	private tk2dSprite[] shine;

	[SerializeField]
	private tk2dSprite bgJewel;

	[SerializeField]
	private tk2dSprite zoomJewel;

	[SerializeField]
	private tk2dSprite bgLeaf;

	[SerializeField]
	private tk2dSprite zoomSowrd;

	[SerializeField]
	private tk2dSprite boxCover;

	#endregion

	#region private変数

	private bool isGetLeaf;

	private bool isGetJewel;

	private bool isCopalesce;

	private bool isGetSowrd;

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
		// Names are compared exactly, and a name that matches no branch does nothing.
		if(_hit.name == "GetLeaf"){
			GetLeaf();
		}
		else if(_hit.name == "ItemLeafTop"){
			CoalesceTopLeaf();
		}
		else if(_hit.name == "ItemLeafBottom"){
			CoalesceBottomLeaf();
		}
		else if(_hit.name == "ZoomJewel"){
			ZoomJewel();
		}
		else if(_hit.name == "ItemJewel"){
			GetJewel();
		}
		else if(_hit.name == "SetJewel"){
			SetJewel(_hit);
		}
		else if(_hit.name == "AjitLeftBoxCover"){
			OpenBox(_hit);
		}
		else if(_hit.name == "ZoomSowrd"){
			ZoomSowrd();
		}
		else if(_hit.name == "ItemSowrd"){
			GetSowrd();		
		}
		else if(_hit.name == "Character_Unknown"){
			AttackToUnkwon();
		}
	}

	private void AttackToUnkwon(){
		// The stage ends as soon as the sword is the selected item; the sword is not removed from
		// view here.
		if(itemManager.UseItemCheck( "up_sword", false )){
			StageClear();
		}
	}

	private void ZoomLeaf(){
		btnManager.GimmicItemAction("up_apple_01" , GameTextData.SoundSwitch.ON);
	}

	private void ZoomJewel(){
		btnManager.GimmicItemAction("up_st_4_gem_1" , GameTextData.SoundSwitch.ON);
	}

	/// <summary>
	/// 剣のズーム
	/// </summary>
	private void ZoomSowrd(){
		btnManager.GimmicItemAction("up_sword" , GameTextData.SoundSwitch.ON);
	}

	/// <summary>
	/// 竜の葉を取得
	/// </summary>
	private void GetLeaf(){
		if(isGetLeaf)
			return;
		
		// Item 0 plays the pickup effect, item 1 is added silently, and the gimmick view is
		// closed, so one tap gives both leaf halves.
		itemManager.ItemGetAction(0, bgLeaf , GameTextData.SoundSwitch.ON , true);
		itemManager.ItemGet(1 , GameTextData.SoundSwitch.OFF);
		btnManager.GimmicClose( false );

		isGetLeaf = true;

	}

	/// <summary>
	/// 宝石を取得
	/// </summary>
	private void GetJewel(){
		if(isGetJewel)
			return;
		
		itemManager.ItemGetAction(3, zoomJewel , GameTextData.SoundSwitch.ON , true);
		bgJewel.SetActive(false);

		isGetJewel = true;
	}

	/// <summary>
	/// 竜の葉を統合する
	/// </summary>
	private void CoalesceTopLeaf(){
		if(isCopalesce)
			return;

		// Tapping the top half works only while the other half is selected. Both halves leave the
		// view, item 2 is added, and its zoom opens. isCopalesce, which both join methods share,
		// stops the join from happening twice.
		if(itemManager.UseItemCheck( "up_leaf_02", false )){

			itemManager.UseItemViewDisable("up_leaf_01");
			itemManager.UseItemViewDisable("up_leaf_02");

			itemManager.ItemGet(2 , GameTextData.SoundSwitch.OFF);

			btnManager.GimmicItemAction("items_leaf_02" , GameTextData.SoundSwitch.ON);

			St18LeafSerif();

			isCopalesce = true;
		}
	}

	private void CoalesceBottomLeaf(){
		if(isCopalesce)
			return;

		// This mirrors the top-half join with the selections reversed, but it does not call
		// St18LeafSerif.
		if(itemManager.UseItemCheck( "up_leaf_01", false )){

			itemManager.UseItemViewDisable("up_leaf_01");
			itemManager.UseItemViewDisable("up_leaf_02");

			itemManager.ItemGet(2 , GameTextData.SoundSwitch.OFF);

			btnManager.GimmicItemAction("items_leaf_02" , GameTextData.SoundSwitch.ON);

			isCopalesce = true;
		}
	}

	/// <summary>
	/// 宝石をリングにセットする
	/// </summary>
	private void SetJewel(Transform _hit){

		// No flag guards this step; it depends only on the gem being the selected item.
		if(itemManager.UseItemCheck( "up_st_4_gem_1", false )){
			itemManager.UseItemViewDisable("up_st_4_gem_1");
			_hit.Show();
		}

	}

	/// <summary>
	/// 剣を取得
	/// </summary>
	private void GetSowrd(){
		if(isGetSowrd)
			return;
		
		itemManager.ItemGetAction(4, zoomSowrd , GameTextData.SoundSwitch.ON , true);
		isGetSowrd = true;
	}

	// 宝箱の数字を上げる
	protected override void UpTenkeyNumber(int _no){
		AudioController.Play("入力ボタン_テンキー");

		// A digit wraps from 9 to 0, so tapping a 9 shows "alphabet_00". Every tap rechecks the
		// code through the base class.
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
		// After the base match handling, the keypad is disabled and the cover collider is enabled
		// so that OpenBox can run.
		base.MatchTenkey();
		TenkeyInVail();
		boxCover.VailCollider();
		serifManager.SetText(LoadCommomSerif(23));
	}

	/// <summary>
	/// 宝箱を開ける
	/// </summary>
	private void OpenBox(Transform _hit){
		// The collider goes off first so the box opens once, and the sword appears only after
		// that.
		_hit.InVailCollider();
		OpenBgAjitLeftBox();
		boxCover.SetSprite("up_5_box_03");
		zoomSowrd.SetActive(true);
	}

	#endregion

	#region 継承メソッド2D

	protected override void TouchAction2D(Transform _hit) {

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
		// The text and speaker come from conversation 0 at index startSerifCount. The first call
		// opens the panel, and the call where the count equals GetSerifLength(0) restores the mode
		// and clears ConverSation.
		serifManager.SetText(LoadStageConversation(0, startSerifCount));
		serifManager.SetCharacter(GetConversationCharaInfo(0, startSerifCount));

		if(startSerifCount == 0){
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty , GameTextData.CharaName.Aladdin);
			serifManager.EnabledAdbanceBtn();
		}else if(startSerifCount == GetSerifLength(0)){
			// 最後の台詞
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			ConverSation = null;
		}
		startSerifCount++;
	}

	protected override void UnknownSerif(){
		// Each of these shows the first line of its own conversation, 1 here and 2 below, in the
		// upper panel with that line's speaker.
		serifManager.EnableUpSerif(LoadStageConversation(1 , 0) , GetConversationCharaInfo(1,0));
	}

	protected override void JasmineSerif(){
		serifManager.EnableUpSerif(LoadStageConversation(2 , 0) , GetConversationCharaInfo(2 , 0));
	}

	protected override void RoofRightSerif(){
		serifManager.SetAladdin();
		serifManager.SetText(LoadStageSerif(4));
	}

	protected override void AjitLeftBoxSerif(){
		serifManager.SetAladdin();

		// Once isTenkeyMatch is set in the base class, the box gives the shared solved line in
		// place of its default.
		if(isTenkeyMatch){
			serifManager.SetText(LoadCommomSerif(23));
		}else{
			base.AjitLeftBoxSerif();
		}
	}

	protected override void AjitFloorSerif(){
		serifManager.SetAladdin();
		serifManager.SetText(LoadStageSerif(5));
	}

	#endregion


}
