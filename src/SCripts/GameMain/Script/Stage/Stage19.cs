/*
 * Runs one stage with a colour-code box. Each colour button steps through eight colours taken from
 * the color_R, color_G and color_B tables. After every tap, tapCount is compared with answer, and
 * a match enables the box cover. Opening the cover reveals a cane, and tapping the target
 * character with the cane selected consumes it and calls StageClear. A jewel can be picked up and
 * set into a socket. The start dialogue shows one line per SetStartSerif call and opens the ring
 * view on the second call.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Stage19 : GameManager {

	#region SerializeField

	[SerializeField]
	private tk2dSprite[] shine;

	[SerializeField]
	private tk2dSprite zoomJewel;

	/// <summary>
	/// 背景ボタン
	/// </summary>
	[SerializeField]
	private tk2dSprite[] bgColorBtn;

	/// <summary>
	/// ボタン
	/// </summary>
	[SerializeField]
	private tk2dSprite[] colorBtn;

	[SerializeField]
	private float[] color_R;
	[SerializeField]
	private float[] color_G;
	[SerializeField]
	private float[] color_B;

	[SerializeField]
	private tk2dSprite zoomStick;

	/// <summary>
	/// カバー
	/// </summary>
	[SerializeField]
	private tk2dSprite boxCover;

	[SerializeField]
	private tk2dSprite coverHint;

	#endregion

	#region private変数

	/// <summary>
	/// One entry per colour button holds its current colour index, 0 to 7. Its inspector length
	/// sets how many buttons can be used and must equal answer's length for a match.
	/// </summary>
	[SerializeField]
	private int[] tapCount;

	[SerializeField]
	private int[] answer;

	private bool isGetJewel;

	private bool isGetStick;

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
		if(_hit.name == "ZoomJewel"){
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
		else if(_hit.name == "ZoomStick"){
			ZoomStick();
		}
		else if(_hit.name == "ItemStick"){
			GetStick();
		}
		else if(_hit.name.Contains("ColorBtn")){
			OperateColorBtn(_hit);
		}
		else if(_hit.name == "Character_Jaffer"){
			AttackJaffer();
		}
	}

	/// <summary>
	/// カラーボタンを押した時
	/// </summary>
	/// <param name="_hit">Hit.</param>
	private void OperateColorBtn(Transform _hit){
		// The button index is the text after the 8-character prefix, so "ColorBtn2" gives 2; a
		// suffix that is not a number makes int.Parse throw.
		var num = int.Parse(_hit.name.Substring(8));

		AudioController.Play("入力ボタン_テンキー");

		tapCount[num]++;

		// The index wraps from 7 to 0, so the colour tables need at least eight entries.
		if(tapCount[num] == 8){
			tapCount[num] = 0;
		}

		// Table values are 0 to 255 and are divided by 255 to give Unity's 0 to 1 range, so 255
		// becomes 1.0 and 128 about 0.502. The button and its background get the same colour.
		colorBtn[num].color = new Color(color_R[tapCount[num]] / 255f , color_G[tapCount[num]] / 255f , color_B[tapCount[num]] / 255f);

		bgColorBtn[num].color = new Color(color_R[tapCount[num]] / 255f , color_G[tapCount[num]] / 255f , color_B[tapCount[num]] / 255f);

		AnswerChecker();
	}

	private void AnswerChecker(){
		// The check runs after every tap, and SequenceEqual matches only when every button's index
		// equals the answer entry at the same position.
		if(answer.SequenceEqual(tapCount)){
			Match();
		}
	}

	/// <summary>
	/// 一致した時
	/// </summary>
	private void Match(){
		// This calls GameManager's MatchTenkey directly rather than the override below. It then
		// locks the colour buttons and makes the cover tappable.
		base.MatchTenkey();

		for(int i = 0; i < colorBtn.Length; i ++){
			colorBtn[i].InVailCollider();
		}
		boxCover.VailCollider();

		serifManager.SetText(LoadCommomSerif(23));
	}

	private void AttackJaffer(){
		// The cane must be the selected item; it is removed from view before the stage ends.
		if(itemManager.UseItemCheck( "up_cane", false )){
			itemManager.UseItemViewDisable("up_cane");
			StageClear();
		}
	}

	/// <summary>
	/// 宝石のズーム
	/// </summary>
	private void ZoomJewel(){
		btnManager.GimmicItemAction("up_st_4_gem_1" , GameTextData.SoundSwitch.ON);
	}

	/// <summary>
	/// スティックのズーム
	/// </summary>
	private void ZoomStick(){
		btnManager.GimmicItemAction("up_cane" , GameTextData.SoundSwitch.ON);
	}

	private void GetJewel(){
		if(isGetJewel)
			return;
		
		itemManager.ItemGetAction(0, zoomJewel , GameTextData.SoundSwitch.ON , true);

		isGetJewel = true;
	}

	private void SetJewel(Transform _hit){
		// This depends only on the gem being selected, so no flag blocks a later call.
		if(itemManager.UseItemCheck("up_st_4_gem_1", false)){
			AudioController.Play("アイテムをくぼみにハメる。");
			itemManager.UseItemViewDisable("up_st_4_gem_1");
			_hit.Show();
		}
	}

	/// <summary>
	/// スティックを取得
	/// </summary>
	private void GetStick(){
		if(isGetStick)
			return;
		
		itemManager.ItemGetAction(1, zoomStick , GameTextData.SoundSwitch.ON , true);

		isGetStick = true;
	}

	/// <summary>
	/// 一致した時
	/// </summary>
	protected override void MatchTenkey(){
		base.MatchTenkey();

		for(int i = 0; i < colorBtn.Length; i ++){
			colorBtn[i].InVailCollider();
		}
		boxCover.VailCollider();

		serifManager.SetText(LoadCommomSerif(23));
	}

	/// <summary>
	/// 宝箱を開ける
	/// </summary>
	private void OpenBox(Transform _hit){
		_hit.InVailCollider();
		OpenBgAjitLeftBox();

		// Opening the box hides the cover hint, changes the cover sprite and makes the cane
		// pickable.
		coverHint.SetActive(false);
		boxCover.SetSprite("up_5_box_03");
		zoomStick.SetActive(true);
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
		serifManager.SetText(LoadStageConversation(0, startSerifCount));
		serifManager.SetCharacter(GetConversationCharaInfo(0, startSerifCount));

		// Each call shows the line at startSerifCount and then acts by count. Count 0 opens the
		// panel and advance button, count 1 opens the ring view, and the count equal to
		// GetSerifLength(0) restores the mode and clears ConverSation.
		if(startSerifCount == 0){
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty , GameTextData.CharaName.Aladdin);
			serifManager.EnabledAdbanceBtn();
		}else if(startSerifCount == 1){
			btnManager.GimmicAction("UpRing" , GameTextData.SoundSwitch.OFF );
		}else if(startSerifCount == GetSerifLength(0)){
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			ConverSation = null;
		}
		startSerifCount++;
	}

	protected override void JasmineSerif(){
		serifManager.EnableUpSerif(LoadStageConversation(2 , 0) , GetConversationCharaInfo(2 , 0));
	}

	protected override void AjitLeftBoxSerif(){
		serifManager.SetAladdin();

		// isTenkeyMatch is set in the base class, which Match reaches through base.MatchTenkey.
		if(isTenkeyMatch){
			serifManager.SetText(LoadCommomSerif(23));
		}else{
			base.AjitLeftBoxSerif();
		}
	}

	#endregion


}
