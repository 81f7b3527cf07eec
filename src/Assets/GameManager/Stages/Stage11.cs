/*
 * Runs stage 11: the player collects a diary and, through a tenkey puzzle handled mostly in the
 * base class, reaches a key item whose pickup clears the stage. While a candle close-up is open,
 * Update polls the device accelerometer, and tilting back and forth five times puts out that
 * candle. FadeDark then darkens the room shadows and floor hint. The second candle reveals the
 * floor hint and starts an endless pulsing shine on it. Shake state lives in shakeCount, isShaking
 * and outFireCount, which persist across both candles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class Stage11 : GameManager
{
	[SerializeField] tk2dSprite[] shine;
	[SerializeField] tk2dSprite[] boxTenkeyBtn;
	[SerializeField] tk2dSprite[] boxTenkeyPicture;
	[SerializeField] tk2dSprite zoomDiary;
	[SerializeField] tk2dSprite bgDiary;
	[SerializeField] tk2dSprite zoomKeyItem;
	[SerializeField] tk2dSprite upFloor;
	[SerializeField] tk2dSprite floorHint;
	[SerializeField] tk2dSprite[] roomShadow;
	[SerializeField] tk2dSprite[] candle;
	[SerializeField] tk2dSprite hintShine;

	bool isGetDiary;
	bool isGetKeyItem;
	/// <summary>
	/// Last sampled horizontal acceleration, overwritten every frame that a candle is being shaken.
	/// </summary>
	float accelarate;
	/// <summary>
	/// Which way the next counted tilt must go: false waits for a right tilt, true waits for a left
	/// tilt. It is shared by both candles.
	/// </summary>
	bool isShaking;
	/// <summary>
	/// Number of candles already put out. FadeDark reads it to choose how dark the room becomes.
	/// </summary>
	int outFireCount;
	bool isMirrorShine;
	bool isLeftBoxShine;
	string[] startSerif;
	/// <summary>
	/// Tilt counts per candle: 0 for left, 1 for right, 2 for any other name. A candle stops being
	/// polled once its count reaches 5.
	/// </summary>
	int[] shakeCount = new int[3];

	
	protected override void StartPerStage(){
		// The opening dialogue runs after a 0.2 s delay, and only if ConverSation is still set by
		// then.
		ConverSation = SetStartSerif;
		StartCoroutine("LateSetSerif");
	}
	
	IEnumerator LateSetSerif(){
		yield return new WaitForSeconds(0.2f);
		if(ConverSation != null){
			ConverSation();
		}
	}


	public void FadeOut(){
		StartCoroutine(MyEffect.AlphaFade(hintShine, 0.8f, 0f, null));
		
	}
	IEnumerator hintShineEffect(){
		// Fades the hint shine up over 0.4 s and down over 0.8 s. The fade-out callback restarts
		// this coroutine, so the pulse loops with no end condition.
		yield return StartCoroutine(MyEffect.AlphaFade(hintShine, 0.4f, 255, null));
		StartCoroutine(MyEffect.AlphaFade(hintShine, 0.8f, 0f, () =>{
			StartCoroutine("hintShineEffect");
		}));
		
	}
	
	protected override void TouchAction (Transform _hit){
		if(_hit.name == "ZoomDiary"){
			ZoomDiary();
		}
		else if(_hit.name == "ItemDiary"){
			GetDiary();
		}
		
		else if(_hit.name == "ZoomKeyItem"){
			ZoomKeyItem();
		}
		else if(_hit.name == "ItemKeyItem"){
			GetKeyItem();
		}
	}

	protected override void MatchTenkey (){
		base.MatchTenkey();
		TenkeyInVail();
		openShelf[0].VailCollider();
		serifManager.SetText(LoadCommomSerif(23));
	}


	void ZoomDiary(){
		btnManager.GimmicItemAction("up_st_hint_5_9", GameTextData.SoundSwitch.ON);
	}
	
	void GetDiary(){
		if(isGetDiary){
			return;
		}
		// Collects the diary as item 0 and hides its background copy, so it does not stay visible
		// in the room.
		itemManager.ItemGetAction(0, zoomDiary, GameTextData.SoundSwitch.ON, true);
		bgDiary.SetActive(false);
		isGetDiary = true;
	}
	
	void ZoomKeyItem(){
		btnManager.GimmicItemAction("up_clue_01", GameTextData.SoundSwitch.ON);
	}
	
	void GetKeyItem(){
		if(isGetKeyItem){
			return;
		}
		itemManager.ItemGetAction(1, zoomKeyItem, GameTextData.SoundSwitch.ON, true);
		// Taking the key item (item 1) clears the stage immediately.
		StageClear();
		isGetKeyItem = true;
	}

	void Update(){
		// Shaking is only sampled while a left or right candle close-up is open and that candle
		// has fewer than five counted tilts.
		if(btnManager.gimmicUpName == "UpLeftCandle"){
			if(btnManager.gimmicUpFlg){
				if(shakeCount[GetWtichCandle()] != 5){
					GetAccelarate();
				}
			}
		}
		else if(btnManager.gimmicUpName == "UpRightCandle"){
			if(btnManager.gimmicUpFlg){
				if(shakeCount[GetWtichCandle()] != 5){
					GetAccelarate();
				}
			}
		}
	}
	
	int GetWtichCandle(){ // ろうそくが机左右どちらにあるか
		string _name = btnManager.gimmicUpName;
		int _switch;
		if(_name.Contains("Left")){
			_switch = 0;
		}
		else if(_name.Contains("Right")){
			_switch = 1;
		}
		else{
			// Update only calls this for Left or Right names, so the index 2 slot is used only if
			// another name reaches CheckShakeCount.
			_switch = 2;
		}
		return _switch;
	}
	
	void GetAccelarate(){
		print("dslkfjal;dkfjla =============== ");
		
		accelarate = Input.acceleration.x; // 傾き情報
		// Each half-swing counts once, and a swing counts only when it passes ±0.8, so small
		// wobbles are ignored. For example, right, left, right, left, right reaches a count of 5
		// on the third right tilt.
		if(!isShaking){ // 今下がっていない場合
			if(accelarate >= 0.8f ){
				// ９０度右向き
				isShaking = true;
				shakeCount[GetWtichCandle()] += 1;
				CheckShakeCount();
			}
		}
		else{ // 今下がっている途中の場合
			if(accelarate <= -0.8f){
				isShaking = false;
				shakeCount[GetWtichCandle()] += 1;
				CheckShakeCount();
			}
		}
	}
	void CheckShakeCount(){
		// Counts rise by one at a time and polling stops at 5, so each candle triggers FadeDark
		// exactly once.
		if(shakeCount[GetWtichCandle()] == 5){
			StartCoroutine("FadeDark");
			// StartCoroutine runs FadeDark up to its first yield before this increment. Its alpha
			// choice therefore sees 0 for the first candle and 1 for the second.
			outFireCount++;
		}
	}
	
	IEnumerator FadeDark(){
		// Input is blocked through EnableDefence for 0.8 s, which is longer than the 0.5 s fades,
		// and DisableDefece releases it afterwards.
		btnManager.EnableDefence();
		candle[GetWtichCandle()].SetSprite("up_5_candle_vanish");
		AudioController.Play("st_11_24_火をつける、火を消す");
		float _lastAlpha = 0;
		// The first candle fades the shadows and hint to alpha 64. The second goes to 128 and also
		// shows and starts pulsing the floor hint.
		if(outFireCount == 0){
			_lastAlpha = 64;
		}
		else if(outFireCount == 1){
			_lastAlpha = 128;
			SetFloorHint();
			StartCoroutine("hintShineEffect");
		}
		
		for(int i = 0; i != roomShadow.Length; i++){
			StartCoroutine(MyEffect.AlphaFade(roomShadow[i], 0.5f, _lastAlpha, null));
		}
		StartCoroutine(MyEffect.AlphaFade(floorHint, 0.5f, _lastAlpha, null));
		
		yield return new WaitForSeconds(0.8f);
		btnManager.DisableDefece();
	}
	
	void SetFloorHint(){
		floorHint.Show();
	}

	protected override void TouchAction2D (Transform _hit){
		if(_hit.name == "BtnLeft" || _hit.name == "BtnRight"){
			PlayLeftBoxShine();
		}
	}
	
	void PlayMirrorShine(){
		if(isMirrorShine){
			return;
		}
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
		serifManager.SetText(stageSerif.p_conversation[0].p_longSerif[startSerifCount]);
		serifManager.SetCharacter(stageSerif.p_conversation[0].p_showChara[startSerifCount]);
		// On the first line the advance button is enabled. On the line at index GetSerifLength(0),
		// the UpRing gimmick opens and ConverSation is cleared, which ends the opening dialogue.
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
	
	protected override void TenkeySerif(){
		serifManager.SetAladdin();
		if(isTenkeyMatch){
			serifManager.SetText(LoadCommomSerif(23));
		}
		else{			
			base.TenkeySerif();
		}
	}
	#endregion
}
