/*
 * Runs stage 10: it dispatches taps on scene objects by name, tracks a three-dial tenkey puzzle,
 * and lets items be zoomed and then collected once each. Solving the dials opens a princess box,
 * which holds a ring. The ring is later passed on in Jasmine's dialogue. Dialogue is driven
 * through the inherited ConverSation delegate: StartPerStage queues the opening lines, and
 * PassPrincessRing swaps in SetLastSerif. SetLastSerif sets isEndLastSerif, and TouchAction2D
 * reads that flag to clear the stage when the words window is closed. Per-stage bool flags make
 * each pickup, shine and match run only once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class Stage10 : GameManager
{
	[SerializeField] tk2dSprite[] shine;
	[SerializeField] tk2dSprite[] boxTenkeyBtn;
	[SerializeField] tk2dSprite[] boxTenkeyPicture;
	[SerializeField] tk2dSprite boxTenkeyCover;
	[SerializeField] tk2dSprite bgTenkeyCover;
	[SerializeField] tk2dSprite miniTenkeyCover;
	[SerializeField] tk2dSprite itemFan;
	[SerializeField] tk2dSprite zoomSnakeRing;
	[SerializeField] tk2dSprite zoomMika;
	[SerializeField] tk2dSprite zoomFan;
	[SerializeField] tk2dSprite zoomPrincessRing;
	/// <summary>
	/// Target setting for each dial, compared element by element and in order with tapCount. Only
	/// values 0 to 4 can be reached, and the array must hold exactly three entries to ever match.
	/// </summary>
	[SerializeField] int[] answer;

	bool isMatch;

	bool isOpenLeftBox;

	bool isGetSnakeRing;
	bool isGetMika;
	bool isGetFan;
	bool isTrasFan;
	bool isGetRing;
	bool isMirrorShine;
	bool isLeftBoxShine;

	/// <summary>
	/// Current setting of each of the three dials, cycling 0 to 4. The sprite for a dial shows this
	/// value plus one.
	/// </summary>
	int[] tapCount = new int[3];

	
	protected override void StartPerStage(){
		// The opening dialogue is stored as the pending conversation and only fired after a 0.2 s
		// delay. LateSetSerif checks it for null first, because SetStartSerif clears it once the
		// last opening line is reached.
		ConverSation = SetStartSerif;
		StartCoroutine("LateSetSerif");
	}

	IEnumerator LateSetSerif(){
		yield return new WaitForSeconds(0.2f);
		if(ConverSation != null){
			ConverSation();
		}
	}


	protected override void TouchAction (Transform _hit){
		if(_hit.name.Contains("BoxTenkeyBtn")){
		}
		else if(_hit.name == "TenkeyBoxCover"){
			OpenTenkeyBox(_hit);
		}
		else if(_hit.name == "ZoomMika"){
			ZoomMika();
		}
		else if(_hit.name == "ItemMika"){
			GetMika();
		}
		else if(_hit.name == "ZoomFan"){
			ZoomFan();
		}
		else if(_hit.name == "ItemFan"){
			TapFanAction();
		}
		else if(_hit.name == "ZoomPrincessRing"){
			ZoomPrincessRing();
		}
		else if(_hit.name == "ItemPrincessRing"){
			GetPrincessRing();
		}
		else if(_hit.name == "ZoomSnakeRing"){
			ZoomSnakeRing();
		}
		else if(_hit.name == "ItemRing"){
			GetSnakeRing();
		}
		
	}
	
	protected override void ChangeTenkeyNumber (Transform _hit){
		// Turns the tapped button into a dial index with MyEffect.GetObjectNo and 12. The result
		// must fall in 0..2 to index tapCount and boxTenkeyPicture.
		int _no =  MyEffect.GetObjectNo(_hit, 12);
		UpTenkeyNumber(_no);
	}

	protected override void UpTenkeyNumber (int _no){
		AudioController.Play("入力ボタン_テンキー");
		tapCount[_no]++;
		// Wraps after five values. For example, a dial at 4 is tapped, becomes 5, resets to 0, and
		// shows sprite "st_8_btn_01".
		if(tapCount[_no] == 5){
			tapCount[_no] = 0;
		}
		boxTenkeyPicture[_no].SetSprite("st_8_btn_0" + (tapCount[_no] + 1));
			
		// The answer is checked after every tap, so the box opens as soon as the dials pass
		// through the right combination.
		AnswerChecker();
	}
	
	
	
	void AnswerChecker(){
		// SequenceEqual needs equal lengths and equal values at each position, so answer {2,0,4}
		// matches only when tapCount is exactly {2,0,4}.
		if(answer.SequenceEqual(tapCount)){
			Match();
		}		
	}
	
	void Match(){
		// The correct-answer sound plays before the guard, so it repeats on later matches while
		// the collider and text changes happen only the first time.
		AudioController.Play("正解音");
		if(isMatch){
			return;
		}
		
		boxTenkeyCover.VailCollider();
		for(int i = 0; i != boxTenkeyBtn.Length; i++){
			boxTenkeyBtn[i].InVailCollider();
		}
		serifManager.SetText(LoadCommomSerif(23));
		isMatch = true;
	}
	

	void OpenTenkeyBox(Transform _hit){
		// Hides the tapped cover together with its background and mini copies, and enables the
		// princess ring zoom sprite that GetPrincessRing later collects.
		_hit.SetActive(false);
		bgTenkeyCover.SetActive(false);
		miniTenkeyCover.SetActive(false);
		zoomPrincessRing.Enable();
		isOpenLeftBox = true;
	}

	void ZoomSnakeRing(){
		btnManager.GimmicItemAction("up_ring", GameTextData.SoundSwitch.ON);
	}

	void GetSnakeRing(){
		if(isGetSnakeRing){
			return;
		}
		itemManager.ItemGetAction(0, zoomSnakeRing, GameTextData.SoundSwitch.ON, true);
		isGetSnakeRing = true;
	}

	void ZoomMika(){
		btnManager.GimmicItemAction("up_mika", GameTextData.SoundSwitch.ON);
	}
	
	void GetMika(){
		if(isGetMika){
			return;
		}
		itemManager.ItemGetAction(1, zoomMika, GameTextData.SoundSwitch.ON, true);
		isGetMika = true;
	}
	
	void ZoomFan(){
		btnManager.GimmicItemAction("up_fan", GameTextData.SoundSwitch.ON);
	}
	
	/// <summary>
	/// The first tap on the fan collects it (item 2). Every later tap goes to TransFormFan, which
	/// acts only once.
	/// </summary>
	void TapFanAction(){
		if(isGetFan){
			TransFormFan();
		}
		else{
			GetFan();
		}
	}
	
	void GetFan(){
		if(isGetFan){
			return;
		}
		itemManager.ItemGetAction(2, zoomFan, GameTextData.SoundSwitch.ON, true);
		isGetFan = true;
	}
	
	void TransFormFan(){
		if(isTrasFan){
			return;
		}
		// Swaps the fan's item-bar view for item 4, with no extra get sound, and changes the fan
		// sprite to its opened form.
		AudioController.Play("st_2_10_布をなど広げる");
		itemManager.UseItemViewDisable("up_fan_02");
		itemManager.ItemGet(4, GameTextData.SoundSwitch.OFF);
		itemFan.SetSprite("up_fan_01");
		isTrasFan = true;
	}
	
	void ZoomPrincessRing(){
		btnManager.GimmicItemAction("up_princess", GameTextData.SoundSwitch.ON);
	}
	
	void GetPrincessRing(){
		if(isGetRing){
			return;
		}
		itemManager.ItemGetAction(3, zoomPrincessRing, GameTextData.SoundSwitch.ON, true);
		isGetRing = true;
	}
	
	void PassPrincessRing(){
		// Needs both the collected ring and a positive UseItemCheck on "up_princess". Only then is
		// the item view removed and the closing dialogue run at once through ConverSation.
		if(!isGetRing){
			return;
		}
		if(itemManager.UseItemCheck("up_princess", false)){
			itemManager.UseItemViewDisable("up_princess");
			ConverSation = SetLastSerif;
			ConverSation();
		}
	}

	protected override void TouchAction2D (Transform _hit){
		if(_hit.name == "BtnLeft" || _hit.name == "BtnRight"){
			// Either arrow button may trigger the left-box shine, but it only fires when the view
			// state is 4.
			PlayLeftBoxShine();
		}
		else if(_hit.name == "WordsClose" && isEndLastSerif){
			StageClear();
		}
	}

	void PlayMirrorShine(){
		if(isMirrorShine){
			return;
		}
		// Fires the mirror shine once, and only while the view state is 7.
		if(btnManager.p_stateNo != 7){
			return;
		}
		StartCoroutine(ShineEffect(shine[0]));
		isMirrorShine = true;
	}

	void PlayLeftBoxShine(){
		if(isLeftBoxShine){
			return;
		}
		if(btnManager.p_stateNo != 4){
			return;
		}
		StartCoroutine(ShineEffect(shine[1]));
		isLeftBoxShine = true;
	}

	#region serif
	protected override void SetStartSerif(){
		// Shows line startSerifCount of conversation 0, then advances the counter. Each call moves
		// the opening dialogue forward one line.
		serifManager.SetText(stageSerif.p_conversation[0].p_longSerif[startSerifCount]);
		serifManager.SetCharacter(stageSerif.p_conversation[0].p_showChara[startSerifCount]);
		if(startSerifCount == 0){
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty, GameTextData.CharaName.Aladdin);
			serifManager.EnabledAdbanceBtn();
		}
		else if(startSerifCount == GetSerifLength(0)){
			btnManager.GimmicAction("UpRing", GameTextData.SoundSwitch.OFF);
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			ConverSation = null;
		}
		startSerifCount++;
	}

	protected override void SetLastSerif(){
		serifManager.EnableUpSerif(string.Empty, GameTextData.CharaName.Aladdin);
		serifManager.SetText(stageSerif.p_conversation[1].p_longSerif[lastSerifCount]);
		serifManager.SetCharacter(stageSerif.p_conversation[1].p_showChara[lastSerifCount]);
		// Clears the delegate so the closing line runs only once. isEndLastSerif then unlocks
		// StageClear in TouchAction2D.
		ConverSation = null;
		isEndLastSerif = true;
	}

	protected override void JasmineSerif (){
		if(itemManager.UseItemCheck("up_princess", false)){
			PassPrincessRing();
		}
		else{
			serifManager.EnableUpSerif(LoadStageConversation(2, 0), GameTextData.CharaName.Jasmine);
		}
	}

	// 王女の箱
	protected override void St10PrincessBoxSerif(){
		serifManager.SetAladdin();
		if(isMatch){
			serifManager.SetText(LoadCommomSerif(23));
		}
		else{
			base.St10PrincessBoxSerif();
		}
	}
	#endregion
}
