/*
 * Runs one puzzle stage by routing taps on named colliders to item pickups, zooms, a jewel socket,
 * a four-digit keypad on the right box, and a door that ends the stage. The keypad stores one
 * digit per tap in playerAnswer and compares the array with the inspector-set answer. A match
 * makes the box cover tappable; opening the cover reveals the key, and using the key on the door
 * calls StageClear. Flags such as isMatch and isSetJewel block repeated actions and also choose
 * which line the inherited serif overrides show.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Stage16 : GameManager {

	#region SerializeField

	[SerializeField]
	private tk2dSprite[] shine;

	[SerializeField]
	private tk2dSprite bgFloorHint;

	[SerializeField]
	private tk2dSprite zoomJewel;

	[SerializeField]
	private tk2dSprite zoomDiary;

	[SerializeField]
	private tk2dSprite zoomKey;

	[SerializeField]
	private tk2dSprite[] tenkeyBtn;

	/// <summary>
	/// 上部テンキーのコライダー
	/// </summary>
	[SerializeField]
	private GameObject upTenkeyCollider;

	/// <summary>
	/// 裏面カバーのコライダー
	/// </summary>
	[SerializeField]
	private GameObject coverCollider;

	/// <summary>
	/// プレイヤーのタップ回数
	/// </summary>
	private int tapCount;

	/// <summary>
	/// 正解を格納する配列
	/// </summary>
	[SerializeField]
	private int[] answer;

	[SerializeField]
	private GameObject tenkeyCollider;

	#endregion

	#region private変数

	/// <summary>
	/// プレイヤーが導き出した数値を格納
	/// </summary>
	private int[] playerAnswer = new int[4];

	/// <summary>
	/// 正解していればtrue
	/// </summary>
	private bool isMatch;

	private bool isGetDiary;

	private bool isGetJewel;

	private bool isSetJewel;

	/// <summary>
	/// ミラーの光エフェクトが再生されていればtrue
	/// </summary>
	private bool isMirrorShine;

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
		// The delegate is set before the coroutine starts so that LateSetSerif can find it;
		// SetStartSerif clears it again, so the opening line runs once.
		ConverSation = SetStartSerif;
		StartCoroutine("LateSetSerif");
	}

	private IEnumerator LateSetSerif(){
		yield return new WaitForSeconds(0.2f);

		// The opening line appears 0.2 seconds after start, and only if ConverSation was not
		// cleared during that wait.
		if(ConverSation != null){
			ConverSation();
		}
	}


	/// <summary>
	/// タッチ時の処理
	/// </summary>
	protected override void TouchAction(Transform _hit) {
		// Exact names are tested before the Contains checks at the end, so the first branch whose
		// test passes handles the tap; names that match nothing are ignored.
		if(_hit.name == "RightBoxCover"){
			OpenBox(_hit);
		}
		else if(_hit.name == "ZoomDiary"){
			ZoomDiary();
		}
		else if(_hit.name == "ZoomJewel"){
			ZoomJewel();
		}
		else if(_hit.name == "ZoomKey"){
			ZoomKey();
		}
		else if(_hit.name == "ItemDiary"){
			DiaryAction();
		}
		else if(_hit.name == "ItemJewel"){
			GetJewel();
		}
		else if(_hit.name == "ItemKey"){
			GetKey();
		}
		else if(_hit.name == "SetJewel"){
			SetJewel(_hit);
		}

		//数字ボタンを押した時
		else if(_hit.name.Contains("RightBoxBtn")){
			OperateTenkeyBtn(_hit);
		}
		else if(_hit.name.Contains("DoorKey")){
			OpenKey(_hit);
		}
	}

	private void OpenKey(Transform _hit){
		// The door opens only while the key is the selected item; the key is then removed from
		// view, the door is hidden and the stage ends.
		if(itemManager.UseItemCheck("up_st_5_key", false)){

			itemManager.UseItemViewDisable("up_st_5_key");

			_hit.SetActive(false);

			StageClear();
		}
	}

	/// <summary>
	/// テンキーボタンを押した時の処理
	/// </summary>
	private void OperateTenkeyBtn(Transform _hit){

		// The digit is the text after the 11-character prefix, so "RightBoxBtn7" gives 7; a suffix
		// that is not a number makes int.Parse throw.
		var num = int.Parse(_hit.name.Substring(11));
		AudioController.Play("入力ボタン_テンキー");
		// tapCount is the slot being filled, 0 to 3; the fourth tap writes slot 3 and runs the
		// check without advancing. For example, taps 5, 1, 9, 2 give {5, 1, 9, 2}, which is
		// checked on the 2.
		playerAnswer[tapCount] = num;

		if(tapCount == 3){
			AnswerChecker();
		}else{
			tapCount++;
		}
	}


	private void AnswerChecker(){
		// SequenceEqual needs equal length and equal values in the same order, so answer must hold
		// exactly four entries before any match is possible.
		if(answer.SequenceEqual(playerAnswer)){
			Match();
		}else{
			StartCoroutine("UnMatch");
		}
	}

	private void Match() {
		AudioController.Play("正解音");
		serifManager.SetText(LoadCommomSerif(23));

		// After a match the digit buttons stop taking taps and the cover becomes tappable, which
		// is what allows OpenBox to run.
		for(int i = 0; i < tenkeyBtn.Length; i ++){
			tenkeyBtn[i].InVailCollider();
		}

		coverCollider.VailCollider();
		tenkeyCollider.InVailCollider();

		isMatch = true;
	}

	private IEnumerator UnMatch(){
		// The current line is saved so that it can be shown again after the error line has been up
		// for 0.8 seconds.
		var preText = serifManager.wordsText.text;
		AudioController.Play("キーエラー");
		btnManager.EnableDefence();
		serifManager.SetText(LoadCommomSerif(24));

		yield return new WaitForSeconds(0.8f);

		// Input is reset only after the wait, so the next digit goes into slot 0 again.
		tapCount = 0;

		// 配列を初期化
		for(int i = 0; i < playerAnswer.Length; i ++){
			playerAnswer[i] = 0;
		}
		serifManager.SetText(preText);
		btnManager.DisableDefece();
	}

	private void DiaryAction(){
		// The first tap picks up the diary; once it is held, later taps open the zoomed hint page.
		if(isGetDiary){
			ZoomOpenDiary();
		}else{
			GetDiary();
		}
	}

	private void ZoomDiary(){
		btnManager.GimmicItemAction("up_diary_01" , GameTextData.SoundSwitch.ON);
	}

	private void ZoomOpenDiary(){
		btnManager.GimmicItemAction("up_st_16_hint_02" , GameTextData.SoundSwitch.ON);
	}

	/// <summary>
	/// 日記を取った時
	/// </summary>
	private void GetDiary(){
		if(isGetDiary)
			return;

		itemManager.ItemGetAction(1, zoomDiary , GameTextData.SoundSwitch.ON , true);

		isGetDiary = true;
	}

	/// <summary>
	/// 宝石のズーム処理
	/// </summary>
	private void ZoomJewel(){
		btnManager.GimmicItemAction("up_st_16_iteme_01" , GameTextData.SoundSwitch.ON);
	}

	private void GetJewel(){
		if(isGetJewel)
			return;

		itemManager.ItemGetAction(0, zoomJewel , GameTextData.SoundSwitch.ON , true);

		isGetJewel = true;
	}

	private void SetJewel(Transform _hit){
		if(isSetJewel)
			return;

		// This works only while the jewel is the selected item. The floor background then switches
		// sprite and the socketed jewel is shown, and isSetJewel changes the line that
		// GoldFloorSerif gives.
		if(itemManager.UseItemCheck("up_st_16_iteme_01", false)){
			AudioController.Play("アイテムをくぼみにハメる。");
			itemManager.UseItemViewDisable("up_st_16_iteme_01");

			bgFloorHint.SetSprite("bg_st_16_02");

			serifManager.SetText(LoadStageSerif(3));

			_hit.Show();

			isSetJewel = true;
		}
	}

	private void ZoomKey(){
		btnManager.GimmicItemAction("up_st_5_key" , GameTextData.SoundSwitch.ON);
	}

	private void GetKey(){

		// This pickup has no flag, so every tap calls ItemGetAction again.
		itemManager.ItemGetAction(2, zoomKey , GameTextData.SoundSwitch.ON , true);

	}



	/// <summary>
	/// 宝箱を開ける
	/// </summary>
	private void OpenBox(Transform _hit){
		// The cover's collider is switched off first so the box cannot be opened twice; the key
		// becomes visible only here.
		_hit.InVailCollider();
		_hit.GetComponent<tk2dSprite>().SetSprite("up_5_box_03");
		OpenBgCaveRightBox();
		zoomKey.SetActive(true);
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
		// Plays shine[0] at most once, and only while the view state is 7.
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
		// setModeForGimmic is OFF only for the GimmicAction call and is set back to On right after
		// it.
		serifManager.EnableUpSerif(string.Empty , GameTextData.CharaName.Aladdin);
		serifManager.SetText(stageSerif.p_conversation[0].p_longSerif[startSerifCount]);
		serifManager.SetCharacter(stageSerif.p_conversation[0].p_showChara[startSerifCount]);

		setModeForGimmic = OnUpSerif.OFF;
		btnManager.GimmicAction("UpRing" , GameTextData.SoundSwitch.OFF );
		setModeForGimmic = OnUpSerif.On;
		ConverSation = null;

		startSerifCount++;
	}

	// 床を調べた時
	protected override void GoldFloorSerif(){
		serifManager.SetAladdin();

		if(isSetJewel){
			serifManager.SetText(LoadStageSerif(4));
		}else{
			serifManager.SetText(LoadStageSerif(3));
		}
	}

	// 右側の箱(金）を調べた時
	protected override void GoldRightBoxSerif(){
		serifManager.SetAladdin();

		if(isMatch){
			serifManager.SetText(LoadCommomSerif(23));
		}else{
			base.GoldRightBoxSerif();
		}
	}

	// 金箱数字入力を調べた時
	protected override void TenkeySerif(){

		if(isMatch){
			serifManager.SetText(LoadCommomSerif(23));
		}else{
			base.TenkeySerif();
		}
	}

	#endregion
		
}
