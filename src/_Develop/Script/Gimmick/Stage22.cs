/*
 * Stage 22 logic: a cloth is collected and used on the wet desk spot, which fades out. After that,
 * the desk dialogue changes to its cleaned line. Taps on the lamp key open its code pad until the
 * code matches, and after that a tap clears the stage. The opening conversation advances one line
 * per call through startSerifCount, as in the other stages.
 */
using System.Collections;
using UnityEngine;

public class Stage22 : GameManager
{
    [SerializeField] tk2dSprite[] shine;
    [SerializeField] tk2dSprite bgCloth;
    [SerializeField] tk2dSprite zoomCloth;

    //掃除が完了しているか
    bool isClearn;
    /// <summary>
    /// isGetCloth limits the pickup to one time.
    /// </summary>
    bool isGetCloth;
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
        // Contains is used, so any name that includes ZoomLampKey sends the tap to the lamp key.
        if(_hit.name.Contains("ZoomLampKey")){
            TapLampkeyAction();
        }else if(_hit.name == "ZoomCloth"){
            ZoomCloth();
        }else if(_hit.name == "ItemCloth"){
            GetCloth();
        }else if(_hit.name == "OnDeskWater"){
            ClearnDesk(_hit);
        }
	}

    protected override void MatchTenkey ()
    {
        base.MatchTenkey();
        base.TenkeyInVail();
        serifManager.SetText(LoadCommomSerif(23));
    }

    void ClearnDesk (Transform _hit)
    {
        // After cleaning, more taps on the desk spot do nothing.
        if(isClearn){
            return;
        }
        // Cleaning needs the up_st_14_cloth item check to pass; without it the tap does nothing.
        if(itemManager.UseItemCheck("up_st_14_cloth")){
            AudioController.Play("st_14_22_拭き取る");
            btnManager.EnableDefence();
            itemManager.UseItemViewDisable("up_st_14_cloth");
            tk2dSprite sprite = _hit.GetComponent<tk2dSprite>();
            // The tapped object's own sprite fades over 0.8 s while input is blocked.
            StartCoroutine(MyEffect.AlphaFade(sprite,0.8f,0,
            ()=>{
                // isClearn is set only in the fade callback, so DeskSerif, called right after,
                // already shows the cleaned line.
                isClearn = true;
                btnManager.DisableDefece();
                DeskSerif();
                }));
        }
    }

    void ZoomCloth ()
    {
        btnManager.GimmicItemAction("up_st_14_cloth",GameTextData.SoundSwitch.ON);
    }

    void GetCloth ()
    {
        if(isGetCloth){
            return;
        }else{
            itemManager.ItemGetAction(0,zoomCloth,GameTextData.SoundSwitch.ON,true);
            // The background cloth is deactivated once it has been taken, so it no longer shows in
            // the scene.
            bgCloth.SetActive(false);
            isGetCloth = true;
        }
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

    protected override void DeskSerif ()
    {
        serifManager.SetAladdin();
        if(isClearn){
            serifManager.SetText(LoadStageSerif(2));
        }else{
            serifManager.SetText(LoadStageSerif(1));
        }        
    }

    protected override void LampSerif ()
    {
        serifManager.SetAladdin();
        if(isTenkeyMatch){
            serifManager.SetText(LoadCommomSerif(23));
        }else{
            base.LampSerif ();
        }
    }
}
