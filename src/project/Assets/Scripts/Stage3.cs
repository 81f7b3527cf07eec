/*
 * Stage 3 has a necklace pickup, a market box hiding a key, a four-panel order puzzle and a
 * keyhole that ends the stage, all on top of GameManager. TouchAction and TouchAction2D route taps
 * by object name. Flags such as isGetKey, isOpenBox and isPanelMatch record progress and gate
 * later steps and dialogue. The panel puzzle stores each tapped panel's 1-based number in
 * playerAnswer and checks the order after the fourth tap. The opening conversation reads
 * stageSerif directly and opens the ring gimmick on its first line.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Stage3 : GameManager {

	//シャインエフェクト
	[SerializeField] tk2dSprite[] shine;
	
	//ネックレス系統
	[SerializeField] tk2dSprite[] panel;
	[SerializeField] tk2dSprite bgNeklace;
	[SerializeField] tk2dSprite zoomNeklace;
	
	[SerializeField] tk2dSprite zoomKey;
	[SerializeField] GameObject boxCollider;
	
	[SerializeField] tk2dSprite marketBox;
	[SerializeField] tk2dSprite onRockKey;
	
	[SerializeField] tk2dSprite bgCave;
	
	//紫じゅうたんの左下を押したか
	bool isShineNeklace;
	
	//岩を照らしたか
	bool isShineRock;
	
	//パネルの答え
	[SerializeField] int[] panelAnswer;
	
	//自分が押したパネルの押す
	int[] playerAnswer = new int[4];
	/// <summary>
	/// Index of the next panel entry. It stops at 3, where the fourth tap triggers the check
	/// instead of incrementing.
	/// </summary>
	int tapCount;
	bool isPanelMatch;
	
	//ネックレスを手に入れた　か
	bool isGetNeklace;
	//市場の箱を開けた　か
	bool isOpenBox;
	
	//カギを手に入れた　か
	bool isGetKey;

	//初期セリフ
	string[] startSerif;
	
	protected override void StartPerStage(){
		//初期セリフ
		ConverSation = SetStartSerif;
		StartCoroutine("LateSetSerif");
	}
	
	IEnumerator LateSetSerif(){
		yield return new WaitForSeconds(0.2f);
		if(ConverSation != null){
			ConverSation();
		}	
	}
	
	/// <summary>
	/// タップされた位置にあるオブジェクトに応じた処理
	/// </summary>
	/// <param name="_hit"></param>
	protected override void TouchAction(Transform _hit){
		//紫じゅうたん
		if(_hit.name == "GoToPrison"){
			PlayNeklaceShine();
		}
		//市場の箱
		else if(_hit.name == "OpenMarketBox"){
			OpenMarketBox(_hit);
		}
		//ネックレス[拡大]を押したら、ネックレスを入手
		else if(_hit.name == "ZoomNeklace"){
			ZoomNeklace();	
		}
		//ネックレス
		else if(_hit.name == "ItemNeklace"){
			GetNeklace();	
		}
		//市場のカギ[拡大]を押したら、灰色の樽のカギを入手
		else if(_hit.name == "ZoomKey"){
			ZoomKey();	
		}
		//灰色の樽のカギ
		else if(_hit.name == "ItemKey"){
			GetKey();	
		}
		//カギ穴
		else if(_hit.name == "KeyHole"){
			// Nothing happens at the keyhole unless the up_st_3_key item can be used. When it can,
			// the key is removed from the items, shown on the rock, input is blocked and the stage
			// ends.
			SetKey();	
		}
		//四角いパネル
		else if(_hit.name.Contains("PanelBtn")){
			OperatePanelBtns(_hit);
		}
	}
	
	protected override void TouchAction2D(Transform _hit){
		if(_hit.name == "BtnLeft" || _hit.name=="BtnRight"){
			PlayOnRockShine();
		}
	}
	
	/// <summary>
	/// 紫じゅうたんの左下にシャインを当てた時　ストーリー終了後、初回入場時のみ
	/// </summary>
	void PlayNeklaceShine(){
		//ネックレスを既に手に入れている
		if(isGetNeklace){
			// There is no shine once the necklace is taken, and at most one shine before that.
			return;
		}
		
		//既にシャインを鎖に当てていたら抜け
		if(isShineNeklace){
			return;
		}

		//ビームエフェクト
		StartCoroutine(ShineEffect(shine[0]));
		
		isShineNeklace = true;
	}
	
	/// <summary>
	/// 手口アイテムのシャインを岩に当てる
	/// </summary>
	void PlayOnRockShine(){
		
		//灰色の樽のカギ(拡大画像除く)を手に入れていなかったら処理抜け
		if(!isGetKey){
			// Needs the key to be held, no earlier shine, and btnManager in state 1. If any of
			// these fails, isShineRock stays unset.
			return;
		}
		
		//既にシャインを鏡に当てていたら抜け
		if(isShineRock){
			return;
		}

		//オリーブオイルの画像を拡大中でなかったら処理抜け
		if(btnManager.p_stateNo != 1){
			return;
		}

		//ビームエフェクト
		StartCoroutine(ShineEffect(shine[1]));
		
		isShineRock = true;
	}
	
	/// <summary>
	/// パネルを操作する
	/// </summary>
	/// <param name="_hit">Hit.</param>
	void OperatePanelBtns(Transform _hit){
		
		//タップしたパネルの番号 0～3
		int panelNumber = int.Parse(_hit.name.Substring(8));
		
		// Panel names carry a 0 to 3 suffix after the eight characters of PanelBtn, and disabling
		// the collider stops the same panel being entered twice in one round. PanelBtn2, for
		// example, is stored as 3, so panelAnswer must hold values from 1 to 4.
		_hit.InVailCollider();
		
		//回答を保存する タップしたパネルの番号を 1～4で保存
		playerAnswer[tapCount] = panelNumber+1;
		
		panel[panelNumber].SetSprite("up_st_3_trout_2");
		
		AudioController.Play("入力ボタン_テンキー");
		
		if(tapCount == 3){
			PanelAnswerChecker();
		}
		else{
			tapCount++;
		}
	}
	
	/// <summary>
	/// 四角いパネルの回答チェック
	/// </summary>
	void PanelAnswerChecker(){
		// SequenceEqual compares order as well as values, so tapping the right panels in a
		// different order still fails.
		if(playerAnswer.SequenceEqual(panelAnswer)){
			PanelMatch();
		}
		else{
			StartCoroutine("PanelUnMatch");
		}
	}
	/// <summary>
	/// 四角いパネルの回答合致演出
	/// </summary>
	void PanelMatch(){
		
		AudioController.Play("正解音");
		//マフぇず牢獄と書かれた籠をドラック可能にする
		boxCollider.VailCollider();
		
		//合致セリフ表示
		serifManager.SetText(LoadStageSerif(5));
		
		//四角いパネルを操作不能にする
		for(int i = 0; i < panel.Length; i++){
			panel[i].InVailCollider();
		}
		
		isPanelMatch = true;
	}
	
	/// <summary>
	/// 四角いパネルの回答不一致演出
	/// </summary>
	/// <returns>The match.</returns>
	IEnumerator PanelUnMatch(){
		// Keeps the current line so it can return after the error line has shown for 0.8 seconds.
		var preText = serifManager.wordsText.text;
		
		AudioController.Play("キーエラー");
		
		//操作不能時間
		btnManager.EnableDefence();
		
		serifManager.SetText(LoadCommomSerif(24));
		
		yield return new WaitForSeconds(0.8f);
		
		tapCount = 0;
		for(int i = 0; i < playerAnswer.Length; i++){
			playerAnswer[i] = 0;
		}
		
		// Restores every panel's collider and unpressed sprite so a fresh round of four taps can
		// start.
		for(int i = 0; i < panel.Length; i++){
			panel[i].VailCollider();
			panel[i].SetSprite("up_st_3_trout_1");
		}
		
		serifManager.SetText(preText);
		
		btnManager.DisableDefece();
	}
	
	
	/// <summary>
	/// ネックレスを拡大
	/// </summary>
	void ZoomNeklace(){
		//ネックレスを拡大表示
		btnManager.GimmicItemAction("up_neklace",GameTextData.SoundSwitch.ON);
	}

	
	/// <summary>
	/// ネックレスを手に入れる
	/// </summary>
	void GetNeklace(){
		//ネックレスを入手済みだったら処理抜け
		if(isGetNeklace){
			return;
		}
		//ネックレスをアイテムに格納・拡大画像削除
		itemManager.ItemGetAction(0,zoomNeklace,GameTextData.SoundSwitch.ON);
		
		//背景にあるネックレス削除
		bgNeklace.SetActive(false);
		
		isGetNeklace = true;
	}
	
	/// <summary>
	/// 市場の箱をタップした時
	/// </summary>
	void OpenMarketBox(Transform _hit){
		
		// Hiding the tapped object keeps the box from being opened twice. zoomKey is enabled only
		// at this point, so the key can be zoomed and taken only after the box is open.
		_hit.SetActive(false);
		
		marketBox.SetSprite("up_7_box_02");
		
		OpenBgMarketBox();
		
		zoomKey.Enable();
		
		isOpenBox = true;
	}
	
	
	/// <summary>
	/// 市場のカギを拡大
	/// </summary>
	void ZoomKey(){
		//市場のカギを拡大表示
		btnManager.GimmicItemAction("up_st_3_key",GameTextData.SoundSwitch.ON);
	}
	
	/// <summary>
	/// 市場のカギを手に入れる
	/// </summary>
	void GetKey(){
		//市場のカギを入手済みだったら処理抜け
		if(isGetKey){
			return;
		}
		
		//市場のカギをアイテムに格納・拡大画像削除
		itemManager.ItemGetAction(1,zoomKey,GameTextData.SoundSwitch.ON);
		
		//砂漠の岩　左右シャインでカギを当てる
		//だからKeyHoleをタップした時点で砂漠の岩にKeyをセットすればええねん
		
		//バーを削除
		itemManager.UseItemViewDisable("up_bar");
		
		// Taking the key also removes the up_bar item view, and this flag unlocks the rock shine
		// in PlayOnRockShine.
		isGetKey = true;
	}
	
	/// <summary>
	/// カギを当ててる
	/// </summary>
	void SetKey(){
		//市場のカギを持ってるかどうか
		if(itemManager.UseItemCheck("up_st_3_key")){
			//アイテムからキーを削除
			itemManager.UseItemViewDisable("up_st_3_key");
			//Up画像を見えるように
			onRockKey.Show();
			//操作不能延長
			btnManager.EnableDefence();
			//ステージクリア
			StageClear();
		}
	}
	
	/// <summary>
	/// 初期セリフ
	/// </summary>
	protected override void SetStartSerif(){
		
		//ランプマンのセリフセット
		serifManager.SetText(stageSerif.p_conversation[0].p_longSerif[startSerifCount]);
		
		serifManager.SetCharacter(stageSerif.p_conversation[0].p_showChara[startSerifCount]);
		
		if(startSerifCount == 0){
			
			setModeForGimmic = OnUpSerif.OFF;
			
			// The ring gimmick opens on the first line here. The advance button then steps through
			// the remaining lines until GetSerifLength(0) is reached.
			btnManager.GimmicAction("UpRing",GameTextData.SoundSwitch.OFF);
			serifManager.EnableUpSerif(string.Empty,GameTextData.CharaName.Aladdin);
			
			serifManager.EnabledAdbanceBtn();
			 
			
		}
		//セリフが終了したら抜ける
		else  if(startSerifCount == GetSerifLength(0)){
			
			setModeForGimmic = OnUpSerif.On;
			
		  	serifManager.DisabledAdbanceBtn();
			
			//リングの上に出てるセリフ
			ConverSation = null;
		}
		
		startSerifCount++;
	}
	

	
	
	
	/// <summary>
	///砂漠の岩
	/// </summary>
	protected override void DesertRockSerif(){
		
		//アラジンがセリフ吹き出し
		serifManager.SetAladdin();
		
		serifManager.SetText(LoadStageSerif(4));
		
	}
	
	/// <summary>
	///コマフゼ牢獄と書かれた網篭
	/// </summary>
	protected override void MarketBoxSerif(){
		//アラジンがセリフ吹き出し
		serifManager.SetAladdin();
		
		//壁一面描かれたパネルを絵け　合致セリフ
		if(isPanelMatch){
			serifManager.SetText(LoadStageSerif(5));
		}
		//パネルが正解していないとき( 壁一面描かれたパネルを絵け　ステージ共通セリフ)と
		//開けていないとき(マフぇず牢獄と書かれた籠　ステージ共通セリフ) と分岐
		else if(!isPanelMatch && !isOpenBox){
			// When the box is open and the panels are unsolved, only the Aladdin bubble is set and
			// no new text is chosen.
			base.MarketBoxSerif();
		}
	}
	
}
