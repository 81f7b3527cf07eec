/*
 * Stage 24 builds a candle puzzle and an up-down code puzzle on top of GameManager. TouchAction
 * routes taps by object name. A candle tap lights that candle, fades the shadows of its room and
 * counts toward four lit candles. An up-down button tap appends a digit to playerAnswer until five
 * are entered, and then the entries are compared with answer. The room-candle pickup, the lamp key
 * and the one-shot shine effects follow the same pattern as the other stages. isLightUpCave and
 * isLightUpAjit, set here, decide which line the floor dialogue handlers show.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Stage24 : GameManager {

	//シャインエフェクト
	[SerializeField] tk2dSprite[] shine;
	
	//答え
	[SerializeField] int[] answer;

	//回答を保存する
	int[] playerAnswer = new int[5];
	//壁の影
	[SerializeField] tk2dSprite[] shadow;
	//ジャジートの壁の影
	[SerializeField] tk2dSprite[] ajitShadow;
	//ロウソク
	[SerializeField] tk2dSprite[] candle;
	//ジャジートのロウソク
	[SerializeField] tk2dSprite[] ajitCandle;
	//部屋のロウソク[拡大]
	[SerializeField] tk2dSprite zoomRoomCandle;
	//背景にある部屋のロウソク
	[SerializeField] tk2dSprite bgZoomRoomCandle;

	[SerializeField] tk2dSprite[] bgFloorHint;
	[SerializeField] tk2dSprite[] floorHint;
	
	//上下ボタン
	[SerializeField] tk2dSprite[] upDownBtn;
	[SerializeField] tk2dSprite zoomLeaf;

	//ロウソクの透明度value
	[SerializeField] float[] alphaValue;
	/// <summary>
	/// These are per-room counts of lit candles, capped at 2 by LightUpRoom. Each count also
	/// indexes alphaValue, which therefore needs at least two entries.
	/// </summary>
	int ajitLightUpCount;
	int lightUpCount;
	bool isLightUpCave;
	bool isLightUpAjit;
	//ロウソクに火を付けた数
	int setFireCount;
	/// <summary>
	/// Holds how many digits have been entered this round and the next write index into
	/// playerAnswer. Only UnMatchTenkey resets it to 0.
	/// </summary>
	int tapCount;
	//部屋のロウソクを取った事があるかどうか
	bool isGetRoomCandle;
	bool isMirrorShine;
	bool isLeftBoxShine;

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
	
		//ランプのカギ
		if(_hit.name.Contains("ZoomLampKey")){
			TapLampkeyAction();
		}
		//上下ボタン
		else if(_hit.name.Contains("UpDownBtn")){
			OperateLampTenkey(_hit);
		}
		//左右ロウソク
		else if(_hit.name.Contains("LeftCandle") || _hit.name.Contains("RightCandle")){
			// Objects whose names also contain Gimmic_Up are skipped, so only the other candle
			// objects can be lit.
			if(_hit.name.Contains("Gimmic_Up") != true){
				OperateCandle(_hit);
			}
		}
		//部屋のロウソク[拡大]を押したら、ロウソクを入手
		else if(_hit.name == "ZoomRoomCandle"){
			ZoomRoomCandle();	
		}
		//部屋のロウソク入手
		else if(_hit.name == "ItemRoomCandle"){
			GetRoomCandle();	
		}

	}

	//ロウソクをオペレートする
	void OperateCandle(Transform _hit){
		//ランプを持っていたら
		if(itemManager.UseItemCheck("up_st_24_items") != true){
			return;
		}
		
		var selectedCandle = _hit.GetComponent<tk2dSprite>();
		//火がついていたら抜ける
		if(selectedCandle.GetCurrentSpriteDef().name == "up_5_candle"){
			return;
		}
		else{
			AudioController.Play("st_11_24_火をつける、火を消す");
		}
		
		//火をつける
		selectedCandle.SetSprite("up_5_candle");
		
		_hit.InVailCollider();
		
		LightUpRoom(_hit);
		
		SetFireCounter();
	}

	/// <summary>
	/// 部屋を灯りで照らす
	/// </summary>
	/// <param name="_hit">Hit.</param>
	void LightUpRoom(Transform _hit){
		// Names containing Ajit belong to the second room; every other candle drives the first
		// room's shadows and hint.
		if(_hit.name.Contains("Ajit")){
			if(ajitLightUpCount >= 2){
				return;
			}
			
			for(int i = 0; i < ajitShadow.Length; i++){
				// The first lit candle in a room fades every shadow toward alphaValue[0] and the
				// second toward alphaValue[1]. A third or fourth candle in the same room returns
				// early above.
				StartCoroutine(MyEffect.AlphaFade(ajitShadow[i],0.8f,alphaValue[ajitLightUpCount]));
			}
			
			ajitLightUpCount++;
			// On the second candle, the room's floor hint and its background copy fade toward 255,
			// and the flag read by the floor dialogue is set.
			if(ajitLightUpCount == 2){
				StartCoroutine(MyEffect.AlphaFade(bgFloorHint[1],0.8f,255));
				StartCoroutine(MyEffect.AlphaFade(floorHint[1],0.8f,255));
				
				isLightUpAjit = true;
			}			

		}
		else{
			if(lightUpCount >= 2){
				return;
			}
			
			for(int i = 0; i < shadow.Length; i++){
				StartCoroutine(MyEffect.AlphaFade(shadow[i],0.8f,alphaValue[lightUpCount]));
			}
			
			lightUpCount++;
			if(lightUpCount == 2){
				StartCoroutine(MyEffect.AlphaFade(bgFloorHint[0],0.8f,255));
				StartCoroutine(MyEffect.AlphaFade(floorHint[0],0.8f,255));
				
				isLightUpCave = true;
			}	
		}
		
	}
	
	void SetFireCounter(){
		setFireCount++;
		// This counts candles in both rooms together, and the item's view is removed on the fourth
		// lit candle.
		if(setFireCount == 4){
			//ランプを削除
			itemManager.UseItemViewDisable("up_st_24_items");
		}
	}


	/// <summary>
	/// ランプマン上下ボタン操作
	/// </summary>
	/// <param name="_hit">Hit.</param>
	void OperateLampTenkey(Transform _hit){
		
		// Parses whatever follows the first nine characters, which is the length of UpDownBtn, so
		// a button named UpDownBtn3 enters 3. A suffix that is not an integer makes int.Parse
		// throw.
		int btnNumber = int.Parse(_hit.name.Substring(9));
		
		AudioController.Play("入力ボタン_テンキー");
		
		playerAnswer[tapCount] = btnNumber;
		
		tapCount++;
		
		// The fifth entry triggers the check. SequenceEqual then needs all five values to equal
		// answer in the same order.
		if(tapCount == 5){
			AnswerChecker();
		}
	}
	
	void AnswerChecker(){
		if(answer.SequenceEqual(playerAnswer)){
			MatchTenkey();
		}
		else{
			StartCoroutine("UnMatchTenkey");
		}
	}
	
	protected override void MatchTenkey(){
		base.MatchTenkey();
	
		// Disables every up-down button so no more digits can be entered once the code is correct.
		MyEffect.InvailCollider(upDownBtn);
		
		serifManager.SetText(LoadCommomSerif(23));
	}
	
	IEnumerator UnMatchTenkey(){
		// Saves the line on screen so it can be restored after the error line has shown for 0.8
		// seconds.
		var preText = serifManager.wordsText.text;
		
		AudioController.Play("キーエラー");
		
		btnManager.EnableDefence();
		
		serifManager.SetText(LoadCommomSerif(24));
		
		yield return new WaitForSeconds(0.8f);
		
		// Clears the entries and the index so the next round starts again from the first slot.
		MyEffect.ResetValue(playerAnswer);
		tapCount = 0;
		
		serifManager.SetText(preText);
		
		btnManager.DisableDefece();
	}
	
	/// <summary>
	/// 部屋にあるロウソクを拡大
	/// </summary>
	void ZoomRoomCandle(){
		//ロウソクを拡大表示
		btnManager.GimmicItemAction("up_st_24_items",GameTextData.SoundSwitch.ON);
	}

	/// <summary>
	/// 部屋にあるロウソクを手に入れる
	/// </summary>
	void GetRoomCandle(){
		//ロウソクを入手済みだったら処理抜け
		if(isGetRoomCandle){
			return;
		}
		
		//ロウソクをアイテムに格納・拡大画像削除
		itemManager.ItemGetAction(0,zoomRoomCandle,GameTextData.SoundSwitch.ON);
		//背景にあるロウソク削除
		bgZoomRoomCandle.SetActive(false);
		
		isGetRoomCandle = true;
	}
	/// <summary>
	/// ランプのカギ
	/// </summary>
	void TapLampkeyAction(){
		
		//テンキーの答えが合っていたらクリア
		if(isTenkeyMatch){
			StageClear();
		}
		//テンキーの答えが合っていなかったら拡大
		else{
			ZoomLampKey();
		}
		
	}
	
	/// <summary>
	/// ランプのカギを拡大表示
	/// </summary>
	void ZoomLampKey(){
		btnManager.GimmicAction("UpLampKey",GameTextData.SoundSwitch.ON);
	}
	
	protected override void TouchAction2D(Transform _hit){
		if(_hit.name == "BtnLeft" || _hit.name=="BtnRight"){
			PlayLeftBoxShine();
		}
	}

	void PlayMirrorShine(){
		//既にシャインを鏡に当てていたら抜け
		if(isMirrorShine){
			return;
		}

		//オリーブオイルの画像を拡大中でなかったら処理抜け
		if(btnManager.p_stateNo != 7){
			return;
		}

		//ビームエフェクト
		StartCoroutine(ShineEffect(shine[0]));
		
		isMirrorShine = true;
	}

	void PlayLeftBoxShine(){
		//既にシャインを鏡に当てていたら抜け
		if(isLeftBoxShine){
			return;
		}

		//オリーブオイルの画像を拡大中でなかったら処理抜け
		if(btnManager.p_stateNo != 4){
			return;
		}

		//ビームエフェクト
		StartCoroutine(ShineEffect(shine[1]));
		
		isLeftBoxShine = true;
	}
	/// <summary>
	/// 初期セリフ
	/// </summary>
	protected override void SetStartSerif(){
		
		//ランプマンのセリフセット
		serifManager.SetText(LoadStageConversation(0,startSerifCount));
		
		serifManager.SetCharacter(GetConversationCharaInfo(0,startSerifCount));
		
		if(startSerifCount == 0){
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty,GameTextData.CharaName.Aladdin);
			
			serifManager.EnabledAdbanceBtn();
		}
		else if(startSerifCount == GetSerifLength(0)){
			btnManager.GimmicAction("UpRing",GameTextData.SoundSwitch.OFF);
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			ConverSation = null;
		}
		
		startSerifCount++;
	}
	
	/// <summary>
	///茶色じゅうたん　ジャスミン状態
	/// </summary>
	protected override void JasmineSerif(){
		serifManager.EnableUpSerif(LoadCommonConversation(2,0),GameTextData.CharaName.Jasmine);
	}
	
	/// <summary>
	///ランプのカギ
	/// </summary>
	protected override void LampSerif(){
		
		serifManager.SetAladdin();
		
		//テンキー正解
		if(isTenkeyMatch){
			serifManager.SetText(LoadCommomSerif(23));
		}
		else{
			base.LampSerif();
		}
	}
	
	/// <summary>
	/// ゴールドのじゅうたん
	/// </summary>
	protected override void GoldFloorSerif(){
		serifManager.SetAladdin();
		
		if(isLightUpCave){
			serifManager.SetText(LoadStageSerif(1));
		}
		else{
			base.GoldFloorSerif();
		}
	}
	
	/// <summary>
	/// アジートの部屋
	/// </summary>
	protected override void AjitFloorSerif(){
		serifManager.SetAladdin();
		
		if(isLightUpAjit){
			serifManager.SetText(LoadStageSerif(1));
		}
		else{
			base.AjitFloorSerif();
		}
	}
}
