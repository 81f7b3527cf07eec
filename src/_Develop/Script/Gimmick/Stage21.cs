/*
 * Stage 21 logic: tilting the device while the UpWaterCup view is open drains the water, once
 * only. A screw is chosen by tapping one of the BoxScrew objects, collected, and then placed on
 * SetScrew, which enables the lamp key's collider. Taps on the lamp key open its code pad until
 * the code matches, and after that a tap clears the stage. The code pad shows letter sprites that
 * cycle through ten values. The opening conversation advances one line per call.
 */
using UnityEngine;
using System.Collections;

public class Stage21 : GameManager 
{
	[SerializeField] tk2dSprite[] shine;
    [SerializeField] tk2dSprite[] zoomScrew;
    [SerializeField] tk2dSprite zoomLampKey;    
    [SerializeField] tk2dSprite insideWater;
    [SerializeField] tk2dSprite miniInsideWater;
    [SerializeField] tk2dSprite bgInsideWater;
    [SerializeField] GameObject clearCollider;

    /// <summary>
    /// Tilt limit on either side: with 0.5, an X_accel of 0.6 or -0.6 drains the water, while 0.3
    /// does not.
    /// </summary>
    [SerializeField] float X_judge;

    //水がながれているか,一度でもtrueになったら流れる演出は一回のみ
    bool isFlowWater;
    //タップされたネジNo
    int tapScrewNo;
    /// <summary>
    /// isGetScrew limits the pickup to one time and chooses the market box line; isSetScrew blocks
    /// a second placement and chooses the lamp line.
    /// </summary>
    bool isGetScrew;
    bool isSetScrew;
    #region isShine
    bool isMirrorShine;
    bool isLeftBoxShine;
    #endregion
    
    string[] startSerif;

    protected override void StartPerStage ()
    {
        ConverSation = SetStartSerif;
        StartCoroutine("LateSetSerif");
    }

    IEnumerator LateSetSerif ()
    {
        yield return new WaitForSeconds(0.2f);
        if(ConverSation!=null)ConverSation();
    }

	protected override void TouchAction (Transform _hit)
	{
        if(_hit.name.Contains("ZoomLampKey")){
            TapLampkeyAction();
        }else if(_hit.name.Contains("BoxScrew")){
            ZoomScrew(_hit);
        }else if(_hit.name == "ItemScrew"){
            GetScrew();
        }else if(_hit.name == "SetScrew"){
            SetScrew(_hit);
        }else if(_hit.name == "ClearColldier"){
            StageClear();
        }
	}

    protected override void JudgeAcceleAciton ()
    {        
        // Tilt is ignored while the hint or the menu is showing.
        if(uiManager.isViewHint) return;
        if(btnManager.isEnableMenu) return;
        // Only counts while the open zoom view is UpWaterCup.
        if(btnManager.gimmicUpFlg && btnManager.gimmicUpName=="UpWaterCup"){
            if(X_accel >= X_judge || X_accel <= -X_judge){
                FlowWater();
            }            
        }
    }

    void FlowWater ()
    {
        // isFlowWater is set straight after the fade starts, so more tilts during the 0.8 s fade
        // do not start it again.
        if(isFlowWater){ 
            return;
        }
        
        btnManager.EnableDefence();
        // Accelerometer input is switched off once the water begins to drain.
        playerAction.p_加速度は必要か = PlayerAction.isUseAccelerate.取得しない;
        AudioController.Play("st_6_8_21_水が流れる");
        StartCoroutine(MyEffect.AlphaFade(insideWater,0.8f,0,
        ()=> {
            // The smaller and background water copies are hidden only after the main fade ends,
            // and input is released then too.
            miniInsideWater.InVisible();
            bgInsideWater.InVisible();
            btnManager.DisableDefece();
        }));
        isFlowWater = true;
    }

    protected override void UpTenkeyNumber(int _no)
    {
        AudioController.Play("入力ボタン_テンキー");

        // Each tap moves the digit up by one and wraps from 9 to 0.
        tapTenkeyCount[_no]++;
        if(tapTenkeyCount[_no]==10){
            tapTenkeyCount[_no]=0;
        }
        // The sprite name comes from the count: a count of 3 gives alphabet_03.
        tenkeyNumber[_no].SetSprite("alphabet_0"+tapTenkeyCount[_no]);
        // The answer is checked after every tap.
        AnswerCheckForTenkey();
    }

    protected override void MatchTenkey ()
    {
        base.MatchTenkey();
        base.TenkeyInVail();
        serifManager.SetText(LoadCommomSerif(23));
    }

    void TapLampkeyAction ()
    {
        // After a code match, tapping the lamp key clears the stage instead of opening its view.
        if(isTenkeyMatch){
            StageClear();
        }else{
            ZoomLampKey();
        }
    }

    void ZoomLampKey ()
    {
        btnManager.GimmicAction("UpLampKey",GameTextData.SoundSwitch.ON);
    }

    void ZoomScrew (Transform _hit)
    {
        // The eight characters of "BoxScrew" are skipped, so "BoxScrew1" stores 1; GetScrew uses
        // this index to pick the zoomScrew sprite, so a zoom must come before the pickup.
        tapScrewNo = int.Parse(_hit.name.Substring(8));        
        btnManager.GimmicItemAction("up_screw_04",GameTextData.SoundSwitch.ON);
    }

    void GetScrew ()
    {
        if(isGetScrew){
            return;
        }else{
            isGetScrew = true;
            itemManager.ItemGetAction(0,zoomScrew[tapScrewNo],GameTextData.SoundSwitch.ON,true);
        }
    }

    void SetScrew (Transform _hit)
    {
        if(isSetScrew) return;
        
        // The screw is placed only when the up_screw_04 item check passes; any other tap on
        // SetScrew does nothing.
        if(itemManager.UseItemCheck("up_screw_04")){
            itemManager.UseItemViewDisable("up_screw_04");
            serifManager.SetText("直ったみたいだよ！");
            _hit.Show();
            _hit.InVailCollider();
            // The lamp key's collider is turned on here, after the repair.
            zoomLampKey.VailCollider();
            isSetScrew = true;
        }
    }

    protected override void TouchAction2D (Transform _hit)
    {
        if(_hit.name == "BtnLeft" || _hit.name=="BtnRight"){
            PlayLeftBoxShine();            
        }
    }


    void PlayMirrorShine ()
    {
        if(isMirrorShine){
            return;
        }else{
            if(btnManager.p_stateNo!=7){
                return;
            }else{
                StartCoroutine(ShineEffect(shine[0]));
                isMirrorShine =true;
            }
        }
    }

    void PlayLeftBoxShine ()
    {
        if(isLeftBoxShine){
            return;
        }else{
            // Plays shine[1] once, the first time an arrow press happens while the view state is
            // 4.
            if(btnManager.p_stateNo!=4){
                return;
            }else{
                StartCoroutine(ShineEffect(shine[1]));
                isLeftBoxShine = true;
            }
        }
    }

    protected override void SetStartSerif ()
    {        
        // Shows conversation 0 at line startSerifCount; the first call opens the speech box, and
        // the call where the counter equals GetSerifLength(0) opens UpRing and clears
        // ConverSation.
        serifManager.SetText(LoadStageConversation(0,startSerifCount));
        serifManager.SetCharacter(GetConversationCharaInfo(0,startSerifCount));


        if(startSerifCount==0){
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

    protected override void JasmineSerif ()
    {        
        serifManager.EnableUpSerif(LoadCommonConversation(2,0),GameTextData.CharaName.Jasmine);
    }

    protected override void MarketBoxSerif ()
    {
        serifManager.SetAladdin();
        if(isGetScrew){
            base.MarketBoxSerif();
        }else{
            serifManager.SetText(LoadStageSerif(2));
        }
    }

    protected override void LampSerif ()
    {
        serifManager.SetAladdin();
        if(isSetScrew && !isTenkeyMatch){
            base.LampSerif();
        }else if(isTenkeyMatch){
            serifManager.SetText(LoadCommomSerif(23));
        }else{
            serifManager.SetText(LoadStageSerif(3));
        }
    }
}
