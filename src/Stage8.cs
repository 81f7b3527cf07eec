/*
 * Runs a vase-ordering room. Tapping a StoreVase lifts it by 50 units, tapping it again lowers it,
 * and tapping another vase swaps the two. After each swap the vases' x positions are checked.
 * Left-to-right order 1, 3, 2, 0 solves it: the other vases lose their colliders, vase 0 fades to
 * a new sprite, and tapping vase 0 then opens a zoom gimmick. Taking the key and using it on the
 * door clears the stage.
 */
using UnityEngine;
using System.Collections;

public class Stage8 : GameManager
{
	[SerializeField]
	private	tk2dSprite[]	shine;
	[SerializeField]
	private tk2dSprite 		zoomKey;
	[SerializeField]
	private	tk2dSprite[]	storeVase;
	private bool			isChoseVase;
	private int 			chosedNo;
	private Vector3			chosedVasePos;	
	[SerializeField]
	private string[] 		answer;
	private bool			isMatch;
	private bool 			isGetKey;
	private bool			isMirrorShine;
	private bool			isLeftBoxShine;
	private string[]		vaseName = new string[4];
	private float[]			setVaseXPos = new float[4];
	private string[]		startSerif;

	protected override void StartPerStage()
	{
		ConverSation = SetStartSerif;
		StartCoroutine("LateSetSerif");
	}

	private IEnumerator LateSetSerif()
	{
		yield return new WaitForSeconds(0.2f);
		if(ConverSation != null){
			ConverSation();
		}
	}

	protected override void TouchAction(Transform _hit)
	{
		if(_hit.name == "ZoomKey"){
			ZoomKey();
		}else if(_hit.name == "ItemKey"){
			GetKey();
		}else if(_hit.name.Contains("DoorKey")){
			UseKey(_hit);
		}else if(_hit.name.Contains("StoreVase")){
			StoreVaseAction(_hit);
		}
	}

	protected override void TouchAction2D(Transform _hit)
	{
		if(_hit.name == "BtnLeft" || _hit.name == "BtnRight"){
			PlayLeftBoxShine();
		}
	}

	private void StoreVaseAction(Transform _hit)
	{
		// Once solved, vase 0 opens the zoom instead of joining swaps.
		if(isMatch && _hit.name == "StoreVase0"){
			ZoomVase();
			return;
		}
		if(!isChoseVase){ 
			FirstChoseStoreVase(_hit);
		}else{
			SecoundaryChoseStoreVase(_hit);
		}
	}

	private void FirstChoseStoreVase(Transform _hit)
	{
		// Substring(9) strips the nine-letter StoreVase prefix, so StoreVase2 gives 2. The number
		// also indexes storeVase, so object names and array order must agree.
		int	no  = int.Parse(_hit.name.Substring(9));
		Vector3 pos = _hit.transform.localPosition;
		// The position before lifting is saved, so a swap puts the other vase at the unlifted
		// height.
		chosedVasePos = pos;
		_hit.transform.localPosition = new Vector3(pos.x,pos.y + 50,pos.z);
		chosedNo = no;
		isChoseVase = true;
	}

	private void SecoundaryChoseStoreVase(Transform _hit)
	{
		int	no  = int.Parse(_hit.name.Substring(9));
		Vector3 pos = _hit.transform.localPosition;

		if(chosedNo == no){
			_hit.transform.localPosition = new Vector3(pos.x,pos.y - 50,pos.z);
			isChoseVase = false;
		}else{
			ChageVasePos(_hit,no,pos);
		}
	}

	/// <summary>
	/// Trace: vase 2 is lifted from (100,0) and vase 0 is tapped at (300,0). Vase 0 moves to
	/// (100,0) and vase 2 to (300,0), dropping the 50-unit lift.
	/// </summary>
	private void ChageVasePos(Transform _hit,int _no,Vector3 _tapVasePos)
	{
		storeVase[_no].transform.localPosition = new Vector3(chosedVasePos.x,chosedVasePos.y,chosedVasePos.z);
		storeVase[chosedNo].transform.localPosition = new Vector3(_tapVasePos.x,_tapVasePos.y,_tapVasePos.z);
		isChoseVase = false;
		AnswerVaseChecker();
	}

	private void AnswerVaseChecker()
	{
		for(int i=0;i<setVaseXPos.Length;i++){
			setVaseXPos[i] = storeVase[i].transform.localPosition.x;
		}
		// Requires strictly increasing x for vases 1, 3, 2, 0; equal x values never match.
		if(setVaseXPos[1]<setVaseXPos[3] && setVaseXPos[3]<setVaseXPos[2] && setVaseXPos[2]<setVaseXPos[0]){
			VaseMatch();
		}
	}

	private void VaseMatch()
	{
		AudioController.Play("正解音");
		// The loop starts at 1 so vase 0 keeps its collider for the zoom.
		for(int i=1;i<storeVase.Length;i++){
			storeVase[i].InVailCollider();
		}
		StartCoroutine("MatchEffect");
		isMatch = true;
	}

	private IEnumerator MatchEffect()
	{
		btnManager.EnableDefence();
		// Fades out, swaps the sprite while invisible, waits 0.5 s, then fades back in. Input
		// stays blocked until the fade-in callback.
		StartCoroutine(MyEffect.AlphaFade(storeVase[0],0.3f,0,()=>storeVase[0].SetSprite("up_9_pot_0")));
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(MyEffect.AlphaFade(storeVase[0],0.3f,255,()=>btnManager.DisableDefece()));
	}

	private void ZoomVase()
	{
		btnManager.GimmicAction("UpGoldVase");
	}

	private void ZoomKey()
	{
		btnManager.GimmicItemAction("up_st_5_key");
	}

	private void GetKey()
	{
		if(isGetKey){
			return;
		}
		itemManager.ItemGetAction(1,zoomKey);
		isGetKey = true;
	}

	private void UseKey(Transform _hit)
	{
		if(itemManager.UseItemCheck("up_st_5_key")){
			itemManager.UseItemViewDisable("up_st_5_key");
			_hit.SetActive(false);
			StageClear();
		}
	}

	private void PlayMirrorShine()
	{
		if(isMirrorShine){
			return;
		}
		if(btnManager.p_stateNo != 7){
			return;
		}
		StartCoroutine(ShineEffect(shine[0]));
		isMirrorShine = true;
	}

	private void PlayLeftBoxShine()
	{
		if(isLeftBoxShine){
			return;
		}
		if(btnManager.p_stateNo != 4){
			return;
		}
		StartCoroutine(ShineEffect(shine[1]));
		isLeftBoxShine = true;
	}

	/// <summary>
	/// Each call shows the current line and then increments the count. Call 0 sets up the dialogue
	/// panel and advance button. When the count equals GetSerifLength(0), it opens the ring gimmick
	/// and clears ConverSation.
	/// </summary>
	protected override void SetStartSerif()
	{
		serifManager.SetText(stageSerif.p_conversation[0].p_longSerif[startSerifCount]);
		serifManager.SetCharacter(stageSerif.p_conversation[0].p_showChara[startSerifCount]);
		if(startSerifCount == 0){
			setModeForGimmic = OnUpSerif.OFF;
			serifManager.EnableUpSerif(string.Empty,GameTextData.CharaName.Aladdin);
			serifManager.EnabledAdbanceBtn();
		}else if(startSerifCount == GetSerifLength(0)){
			btnManager.GimmicAction("UpRing",GameTextData.SoundSwitch.OFF);
			setModeForGimmic = OnUpSerif.On;
			serifManager.DisabledAdbanceBtn();
			ConverSation = null;
		}
		startSerifCount ++;
	}

	protected override void VaseStoreSerif()
	{
		base.VaseStoreSerif();
	}
}
