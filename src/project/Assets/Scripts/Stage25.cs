/*
 * Stage 25 adds two input puzzles and a banana item on top of GameManager. The floor alphabet
 * tiles keep a tap count per tile in tapCount. When all four counts match answer, AlphabetMatch
 * locks the tiles and fades in the colored floor. The base tenkey input arrives through
 * UpTenkeyNumber, which cycles the alphabet sprites, and a correct code lets the lamp key clear
 * the stage. Taking the banana enables a left swipe in JudgeSwipe, which replaces it with a peeled
 * banana.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Stage25 : GameManager {

	//シャインエフェクト
	[SerializeField] tk2dSprite[] shine;
	
	//バナナ系統
	[SerializeField] tk2dSprite bgBanana;
	[SerializeField] tk2dSprite zoomBanana;
	[SerializeField] tk2dSprite itemBanana;
	
	//床のテンキー
	[SerializeField] tk2dSprite[] floorTenkeyColor;
	[SerializeField] tk2dSprite[] floorTenkeyAlphabet;
	
	//答え
	[SerializeField] int[] answer;
	//テンキーを叩いた回数
	int[] tapCount = new int[4]{0,0,0,0};
	//床のパズルをクリアしたかどうか
	bool isMatchFloor;
	
	//バナナを入手済みかどうか
	bool isGetBanana;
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
		//床のテンキー
		else if(_hit.name.Contains("FloorTenkeyAlphabet")){
			OperateFloorTenkey(_hit);
		}
		//バナナ
		else if(_hit.name == "ZoomBanana"){
			ZoomBanana();	
		}
		//バナナ入手
		else if(_hit.name == "ItemBanana"){
			GetBanana();	
		}
	}
	
	void OperateFloorTenkey(Transform _hit){
		
		var objectNo = MyEffect.GetObjectNo(_hit,19);
		
		tapCount[objectNo]++;
		
		AudioController.Play("入力ボタン_テンキー");
		
		// Each tile cycles through six letters: a count of 5 tapped again becomes 6 and wraps to
		// 0. The sprite suffix is the count plus one, so the names run from st_25_font_01 to
		// st_25_font_06.
		if(tapCount[objectNo] == 6){
			tapCount[objectNo] = 0;
		}
		
		floorTenkeyAlphabet[objectNo].SetSprite("st_25_font_0"+(tapCount[objectNo]+1));
		
		// The check runs after every tap, so the puzzle is solved the moment all four counts equal
		// answer in order.
		AnswerCheckAlphabet();
	}
	
	/// <summary>
	/// 床のアルファベットの回答チェック
	/// </summary>
	void AnswerCheckAlphabet(){
		if(answer.SequenceEqual(tapCount)){
			StartCoroutine("AlphabetMatch");
		}
	}
	/// <summary>
	/// 床のアルファベットの回答合致演出
	/// </summary>
	/// <returns>The match.</returns>
	IEnumerator AlphabetMatch(){
		btnManager.EnableDefence();
		
		isMatchFloor = true;
		
		serifManager.SetText(LoadCommomSerif(23));
		
		//床のアルファベットテンキー操作不可能にする
		MyEffect.InvailCollider(floorTenkeyAlphabet);
		
		//赤っぽい床を見えるようにする
		System.Action visible = () =>{
			
			for(int i = 0; i < floorTenkeyColor.Length; i++){
				StartCoroutine(MyEffect.AlphaFade(floorTenkeyColor[i],0.8f,255));
			}
			
			GoldFloorSerif();
		};
		
		visible();
		
		// The lambda has already started one fade per colored floor tile. Yielding the delegate
		// makes Unity resume one frame later, and then input defence is lifted.
		yield return visible;
		
		btnManager.DisableDefece();
	}
	
	
	/// <summary>
	/// テンキーの答えチェック
	/// </summary>
	void AnswerChecker(){
		//テンキーの答えが合っていたら
		if(tenkeyAnswer.SequenceEqual(tapTenkeyCount)){
			MatchTenkey();
		}
	}
	
	/// <summary>
	/// テンキーアップ時に発動
	/// </summary>
	/// <param name="_no"></param>
	protected override void UpTenkeyNumber(int _no){
		
		tapTenkeyCount[_no]++;
		
		//0に戻す
		if(tapTenkeyCount[_no] == 10){
			tapTenkeyCount[_no] = 0;
		}
		
		tenkeyNumber[_no].SetSprite("alphabet_0"+tapTenkeyCount[_no]);
		
		AnswerCheckForTenkey();
	}
	
	//テンキー正解	
	protected override void MatchTenkey(){
		base.MatchTenkey();
		
		TenkeyInVail();
		
		serifManager.SetText(LoadCommomSerif(23));
	}

	/// <summary>
	/// バナナを拡大
	/// </summary>
	void ZoomBanana(){
		//バナナを拡大表示
		btnManager.GimmicItemAction("up_st_25_items_01",GameTextData.SoundSwitch.ON);
	}

	/// <summary>
	/// バナナを手に入れる
	/// </summary>
	void GetBanana(){
		//バナナを入手済みだったら処理抜け
		if(isGetBanana){
			return;
		}
		
		//バナナをアイテムに格納・拡大画像削除
		itemManager.ItemGetAction(0,zoomBanana,GameTextData.SoundSwitch.ON);
		//背景にあるバナナ削除
		bgBanana.SetActive(false);
		
		// This flag stops a second pickup and also unlocks the swipe in JudgeSwipe.
		isGetBanana = true;
	}
	
	/// <summary>
	/// 上下左右のスワイプ判定
	/// </summary>
	protected override void JudgeSwipe(){
		//バナナをまだ手に入れていなかった場合は処理抜け
		if(!isGetBanana){
			return;
		}
		
		//左スワイプ
		if(direction.x <= judgeRange){
			PeelBanana();
			playerAction.p_スワイプを使うか = PlayerAction.isUseSwipe.使用しない;
		}
	}
	
	
	//バナナを剥く
	void PeelBanana(){
		//バナナの拡大画像閉じて
		btnManager.GimmicItemClose();
		//異次元空間から剥いたバナナを出す
		btnManager.GimmicItemAction("up_st_25_items_02",GameTextData.SoundSwitch.OFF);
		//所持アイテムのバナナを削除
		itemManager.UseItemViewDisable("up_st_25_items_01");
		//剥いたバナナを入手
		itemManager.ItemGet(1,GameTextData.SoundSwitch.OFF);
		//所持アイテムで剥いたバナナ拡大
		itemBanana.scale = Vector3.one;
		
		// Runs last, after the peeled banana has replaced the whole one in the item slots and zoom
		// view.
		St25PealedBananaSerif();
	}
	
	
	/// <summary>
	/// ランプのカギ
	/// </summary>
	void TapLampkeyAction(){
		
		//テンキーの答えが合っていたらクリア
		if(isTenkeyMatch){
			// isTenkeyMatch comes from GameManager. Before the code is solved, the lamp key only
			// opens its zoomed view.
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
		
		// The first call hides gimmick taps and shows the advance button. Reaching
		// GetSerifLength(0) opens the ring, restores gimmick taps and clears ConverSation so the
		// conversation stops.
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
		
		if(isMatchFloor){
			serifManager.SetText(LoadStageSerif(3));
		}
		else{
			serifManager.SetText(LoadStageSerif(2));
		}
		
	}
	
}
