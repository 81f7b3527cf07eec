/*
 * Stage 23's puzzle logic sits on top of GameManager. TouchAction routes each tapped object by
 * name to the lamp key, the leaf zoom and pickup, or the leaf slot. The base class's tenkey input
 * arrives through UpTenkeyNumber and MatchTenkey. Flags such as isGetLeaf and isSetLeaf stop a
 * pickup or placement from happening twice and decide which line the cushion dialogue shows. The
 * opening conversation runs through ConverSation pointing at SetStartSerif, which advances
 * startSerifCount on each call until it clears the delegate.
 */
using UnityEngine;
using System.Collections;

public class Stage23 : GameManager {

	//シャインエフェクト
	[SerializeField] tk2dSprite[] shine;
	
	//拡大[木の葉]
	[SerializeField] tk2dSprite zoomLeaf;

	//木の葉を置いたかどうか
	bool isSetLeaf;
	
	//木の葉を手に入れたかどうか
	bool isGetLeaf;

	bool isMirrorShine;
	bool isLeftBoxShine;

	//初期セリフ
	string[] startSerif;
	
	protected override  void StartPerStage(){
		//初期セリフ
		ConverSation = SetStartSerif;
		StartCoroutine("LateSetSerif");
	}
	
	/// <summary>
	/// Waits 0.2 seconds before showing the first line. The null check matters because
	/// SetStartSerif sets ConverSation to null once the conversation has ended.
	/// </summary>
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
		//木の葉[拡大]を押したら、木の葉を入手
		else if(_hit.name == "ZoomLeaf"){
			ZoomLeaf();	
		}
		//木の葉を入手する
		else if(_hit.name == "ItemLeaf"){
			GetLeaf();	
		}
		//木の葉を置く
		else if(_hit.name == "SetLeaf"){
			SetLeaf(_hit);	
		}
		
	}
	
	/// <summary>
	/// テンキーアップ時に発動
	/// </summary>
	/// <param name="_no"></param>
	protected override void UpTenkeyNumber(int _no){
		AudioController.Play("入力ボタン_テンキー");
		
		tapTenkeyCount[_no]++;
		
		//0に戻す
		if(tapTenkeyCount[_no] == 7){
			tapTenkeyCount[_no] = 0;
		}
		
		tenkeyNumber[_no].SetSprite("mark_0"+tapTenkeyCount[_no]);
		
		AnswerCheckForTenkey();
	}

	//テンキー正解	
	protected override void MatchTenkey(){
		base.MatchTenkey();
		
		TenkeyInVail();
		
		serifManager.SetText(LoadCommomSerif(23));
	}
	
	void SetLeaf(Transform _hit){
		//木の葉を既に置いていたら処理抜け
		if(isSetLeaf){
			return;
		}
		
		//木の葉を持っているかどうか
		if(itemManager.UseItemCheck("up_items_02")){
			
			AudioController.Play("アイテムをくぼみにハメる。");
			
			//アイテムの残像削除
			itemManager.UseItemViewDisable("up_items_02");
			
			//木の葉をくぼみに配置
			_hit.Show();
			// Disabling the slot's collider and setting isSetLeaf together stop a second
			// placement, on top of the early return above.
			_hit.InVailCollider();
			
			isSetLeaf = true;
			
			St23ColorFullCushionSerif();
		}
	}

	/// <summary>
	/// 木の葉を拡大
	/// </summary>
	void ZoomLeaf(){
		//木の葉を拡大表示
		btnManager.GimmicItemAction("up_items_02",GameTextData.SoundSwitch.ON);
	}

	/// <summary>
	/// 木の葉を手に入れる
	/// </summary>
	void GetLeaf(){
		//木の葉を入手済みだったら処理抜け
		if(isGetLeaf){
			return;
		}
		
		//木の葉をアイテムに格納・拡大画像削除
		itemManager.ItemGetAction(0,zoomLeaf,GameTextData.SoundSwitch.ON);
		
		isGetLeaf = true;
	}


	/// <summary>
	/// ランプのカギ
	/// </summary>
	void TapLampkeyAction(){
		
		//テンキーの答えが合っていたらクリア
		if(isTenkeyMatch){
			// isTenkeyMatch is inherited from GameManager. When it is set, tapping the lamp key
			// ends the stage; otherwise the tap only opens the zoomed key.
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
			// Only fires while btnManager reports state 4. In any other state the flag stays
			// unset, so a later tap can still trigger the shine.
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
		
		// On the first call, gimmick taps are switched off and the advance button is shown so the
		// player can step through the lines.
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
	/// 屋根左側
	/// </summary>
	protected override void RoofLeftSerif(){
		serifManager.SetAladdin();
		serifManager.SetText(LoadStageSerif(2));
	}

	/// <summary>
	/// 屋根右側
	/// </summary>
	protected override void RoofRightSerif(){
		serifManager.SetAladdin();
		serifManager.SetText(LoadStageSerif(2));
	}
	
	/// <summary>
	/// 鮮やかなクッションに使う
	/// </summary>
	protected override void St23ColorFullCushionSerif(){
		//木の葉をセットしていなければ　ステージ共通セリフを出す
		if(!isSetLeaf){
			base.St23ColorFullCushionSerif();
		}
		//木の葉をセットしていたら　ステージ固有セリフ
		else{
			serifManager.SetText(LoadStageSerif(3));
		}
	}
}
