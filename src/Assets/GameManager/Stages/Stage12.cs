using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class Stage12 : GameManager
{
	[SerializeField] tk2dSprite[] shine;
	[SerializeField] tk2dSprite[] panelBtn;
	[SerializeField] tk2dSprite[] bgPanelBtn;
	[SerializeField] tk2dSprite zoomKeyItem;
	[SerializeField] tk2dSprite zoomShose;
	[SerializeField] tk2dSprite bgNeklace;
	[SerializeField] tk2dSprite zoomNeklace;
	[SerializeField] tk2dSprite bgEarring;
	[SerializeField] tk2dSprite zoomEarring;
	[SerializeField] tk2dSprite panelBox;
	[SerializeField] GameObject boxCoverCollider;
	[SerializeField] GameObject bgColorPanel;
	/// <summary>
	/// Target on/off pattern for the panel. It needs nine entries to match playerAnswer.
	/// </summary>
	[SerializeField] bool[] answer;

	/// <summary>
	/// Current on/off state of the nine panel cells. All start off.
	/// </summary>
	bool[] playerAnswer = new bool[9];
	bool isMatch;
	bool isGetShose;
	bool isGetNeklace;
	bool isGetEarring;
	bool isGetKeyItem;
	bool isMirrorShine;
	bool isLeftBoxShine;
	string[] startSerif;

	protected override void StartPerStage(){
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
		if(_hit.name == "ZoomKeyItem"){
			ZoomKeyItem();
		}
		else if(_hit.name == "ItemKeyItem"){
			GetKeyItem();
		}
		else if(_hit.name.Contains("PanelBtn")){
			OperatePanelBtn(_hit);
		}
		else if(_hit.name == "ZoomShose"){
			ZoomShose();
		}
		else if(_hit.name == "ZoomNeklace"){
			ZoomNeklace();
		}
		else if(_hit.name == "ZoomEarring"){
			ZoomEarring();
		}
		else if(_hit.name == "ItemShose"){
			GetShose();
		}
		else if(_hit.name == "ItemNeklace"){
			GetNeklace();
		}
		else if(_hit.name == "ItemEarring"){
			GetEarring();
		}
		else if(_hit.name == "OpenMarketBox"){
			OpenBox(_hit);
		}
	}
	
	void OpenBox(Transform _hit){
		_hit.SetActive(false);
		// Opening the box reveals the key item zoom sprite, changes the box sprite to its open
		// form, and opens the background copy through OpenBgMarketBox.
		zoomKeyItem.SetActive(true);
		panelBox.SetSprite("up_7_box_02");
		OpenBgMarketBox();
	}


	void OperatePanelBtn(Transform _hit){
		// Reads the cell index from everything after the first eight characters of the name. For
		// example, "PanelBtn4" gives 4, which must be 0..8.
		int _no = int.Parse(_hit.name.Substring(8));
		AudioController.Play("入力ボタン_テンキー");
		// Toggles the cell and sets matching sprites on both the panel and its background copy, so
		// the two views stay in step.
		if(playerAnswer[_no]){
			playerAnswer[_no] = false;
			panelBtn[_no].SetSprite("up_st_3_trout_1");
			bgPanelBtn[_no].SetSprite("up_st_3_trout_1");
		}
		else{
			playerAnswer[_no] = true;
			panelBtn[_no].SetSprite("up_st_11_trout");
			bgPanelBtn[_no].SetSprite("up_st_11_trout");
		}
		
		AnswerChecker();
	}
	
	
	
	void AnswerChecker(){
		// The pattern must equal answer cell by cell in order. Toggling a cell off again breaks an
		// otherwise correct pattern.
		if(answer.SequenceEqual(playerAnswer)){
			Match();
		}		
	}
	
	void Match(){
		AudioController.Play("正解音");
		
		// Every panel cell gets InVailCollider, and bgColorPanel gets it too. Meanwhile
		// boxCoverCollider gets VailCollider, so the box can only be opened after the panel is
		// solved.
		for(int i = 0; i != panelBtn.Length; i++){
			panelBtn[i].InVailCollider();
		}
		serifManager.SetText(LoadCommomSerif(23));
		boxCoverCollider.VailCollider();
		bgColorPanel.InVailCollider();
		isMatch = true;
	}


	
	void ZoomShose(){
		btnManager.GimmicItemAction("up_st_11_items_03", GameTextData.SoundSwitch.ON);
	}
	
	void GetShose(){
		if(isGetShose){
			return;
		}
		// Item slots passed on are 3 for the shoes, 1 for the necklace, 2 for the earrings and 0
		// for the key item. The necklace and earring pickups also hide their background copies.
		itemManager.ItemGetAction(3, zoomShose, GameTextData.SoundSwitch.ON, true);
		isGetShose = true;
	}
	
	void ZoomNeklace(){
		btnManager.GimmicItemAction("up_st_11_items_01", GameTextData.SoundSwitch.ON);
	}
	
	void GetNeklace(){
		if(isGetNeklace){
			return;
		}
		itemManager.ItemGetAction(1, zoomNeklace, GameTextData.SoundSwitch.ON, true);
		bgNeklace.SetActive(false);
		isGetNeklace = true;
	}
	
	void ZoomEarring(){
		btnManager.GimmicItemAction("up_st_11_items_02", GameTextData.SoundSwitch.ON);
	}
	
	void GetEarring(){
		if(isGetEarring){
			return;
		}
		itemManager.ItemGetAction(2, zoomEarring, GameTextData.SoundSwitch.ON, true);
		bgEarring.SetActive(false);
		isGetEarring = true;
	}
	
	void ZoomKeyItem(){
		btnManager.GimmicItemAction("up_clue_02", GameTextData.SoundSwitch.ON);
	}
	
	void GetKeyItem(){
		if(isGetKeyItem){
			return;
		}
		itemManager.ItemGetAction(0, zoomKeyItem, GameTextData.SoundSwitch.ON, true);
		// Taking the key item clears the stage immediately.
		StageClear();
		isGetKeyItem = true;
	}
	

	protected override void TouchAction2D (Transform _hit){
		if(_hit.name == "BtnLeft" || _hit.name == "BtnRight"){
			// Both shines are tried on each arrow tap. Each one fires only once, and only in its
			// own view state: 4 for the left box, 7 for the mirror.
			PlayLeftBoxShine();
			PlayMirrorShine();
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
		// Shows only one opening line, then opens the UpRing gimmick while setModeForGimmic is OFF
		// and sets it back to On afterwards. ConverSation is cleared, so the delayed start does
		// not repeat this.
		serifManager.EnableUpSerif(string.Empty, GameTextData.CharaName.Aladdin);
		serifManager.SetText(stageSerif.p_conversation[0].p_longSerif[startSerifCount]);
		serifManager.SetCharacter(stageSerif.p_conversation[0].p_showChara[startSerifCount]);
		setModeForGimmic = OnUpSerif.OFF;
		btnManager.GimmicAction("UpRing", GameTextData.SoundSwitch.OFF);
		setModeForGimmic = OnUpSerif.On;
		ConverSation = null;
		startSerifCount++;
	}
	
	protected override void MarketBoxSerif(){
		serifManager.SetAladdin();
		if(isMatch){
			serifManager.SetText(LoadCommomSerif(23));
		}
		else{			
			base.MarketBoxSerif();
		}
	}
	#endregion
}
