/*
 * Stage 2 puzzle logic for the GameManager flow: TouchAction sends taps to handlers by the tapped
 * object's name. Opening the market box enables the bar, the bar is needed to zoom on the key, and
 * the key placed in the keyhole clears the stage. Bool flags make each shine, pickup and opening
 * happen once and also choose dialogue lines. A rightward swipe past judgeRange changes the
 * laundry once. Startup sets ConverSation to SetStartSerif and calls it after a 0.2 s delay.
 */
using UnityEngine;
using System.Collections;

public class Stage2 : GameManager
{
    /// <summary>
    /// Index 0 is played by PlayOnRoofShine when the view state is 2, and index 1 by
    /// PlayOnRockShine when it is 1, so at least two entries are needed.
    /// </summary>
    [SerializeField] tk2dSprite[] shine;
    [SerializeField] tk2dSprite laundry;
    /// <summary>
    /// On the swipe, entry 0 is hidden and every later entry is activated.
    /// </summary>
    [SerializeField] tk2dSprite[] laundryNo;
    [SerializeField] tk2dSprite zoomBar;
    [SerializeField] tk2dSprite zoomKey;
    [SerializeField] GameObject boxCollider;
    [SerializeField] tk2dSprite marketBox;
    [SerializeField] tk2dSprite onRockKey;
    //スワイププロンプト画像
    [SerializeField] tk2dSprite swipeImage;

    #region isShine
    /// <summary>
    /// One-shot flags, each set after its action runs so that shine, box opening or pickup is not
    /// repeated; isOpenBox also guards MarketBoxSerif.
    /// </summary>
    bool isShineRoof;
    bool isShineRock;
    bool isOpenBox;
    bool isGetBar;
    #endregion

    /// <summary>
    /// Speech text saved by CanNotGetSerif and put back once its temporary line is over.
    /// </summary>
    string preText;
    bool isGetKey;
    string[] startSerif;

    protected override void StartPerStage ()
    {
        ConverSation = SetStartSerif;
        // Started by name, so the string must match the coroutine's method name exactly.
        StartCoroutine("LateSetSerif");
    }

    IEnumerator LateSetSerif ()
    {
        yield return new WaitForSeconds(0.2f);
        // The null check matters because SetStartSerif clears ConverSation after it runs.
        if(ConverSation!=null)ConverSation();
    }

    protected override void TouchAction(Transform _hit)
    {
        // Names must match exactly; a tap on any other object does nothing here.
        if(_hit.name=="OpenMarketBox"){
            OpenMarketBox(_hit);
        }else if(_hit.name=="ZoomBar"){
            ZoomBar();
        }else if(_hit.name=="ItemBar"){
            GetBar();
        }else if(_hit.name=="ZoomKey"){
            ZoomKey();
        }else if(_hit.name=="ItemKey"){
            GetKey();
        }else if(_hit.name == "KeyHole"){
            SetKey();
        }
    }

    protected override void TouchAction2D (Transform _hit)
    {
        // Both shine checks run on every arrow press, and each plays at most once, only when
        // btnManager.p_stateNo has the value it needs.
        if(_hit.name == "BtnLeft" || _hit.name=="BtnRight"){
            PlayOnRockShine();
            PlayOnRoofShine();
        }
    }

    void PlayOnRoofShine ()
    {
        if(isShineRoof){
            return;
        }else{
            if(btnManager.p_stateNo!=2){
                return;
            }else{
                StartCoroutine(ShineEffect(shine[0]));
                isShineRoof =true;
            }
        }
    }

    void PlayOnRockShine ()
    {
        // The rock shine stays off until GetKey has picked up the key.
        if(!isGetKey){
            return;
        }        

        if(isShineRock){
            return;
        }else{
            if(btnManager.p_stateNo!=1){
                return;
            }else{
                StartCoroutine(ShineEffect(shine[1]));
                isShineRock = true;
            }
        }
    }


    protected override void MatchTenkey ()
    {
        base.MatchTenkey ();
        serifManager.SetText(stageSerif.p_shortTextData[5].p_shortSerif);
        TenkeyInVail();
        // The collider of boxCollider is turned on only after the code has matched.
        boxCollider.VailCollider();        
    }

    void OpenMarketBox (Transform _hit)
    {
        // Deactivating the tapped opener stops a second opening; zoomBar is enabled so the bar can
        // then be zoomed on and picked up.
        _hit.SetActive(false);
        OpenBgMarketBox();
        marketBox.SetSprite("up_7_box_02");
        zoomBar.Enable();
        isOpenBox = true;        
    }

    void ZoomBar ()
    {
        btnManager.GimmicItemAction("up_bar",GameTextData.SoundSwitch.ON);
    }   

    void GetBar ()
    {
        if(isGetBar){
            return;
        }else{
            
            itemManager.ItemGetAction(0,zoomBar,GameTextData.SoundSwitch.ON,true);
            isGetBar = true;
        }
    }

    void ZoomKey ()
    {
        // The key zoom opens only when the up_bar item check passes; otherwise a refusal line is
        // shown for a moment.
        if(itemManager.UseItemCheck("up_bar")){
            btnManager.GimmicItemAction("up_st_2_key",GameTextData.SoundSwitch.ON);
        }else{
            StartCoroutine("CanNotGetSerif");
        }
    }

    IEnumerator CanNotGetSerif ()
    {        
        preText = serifManager.wordsText.text;
        // Input is blocked for the 0.8 s the line is shown, then the saved text is restored and
        // input released.
        btnManager.EnableDefence();
        serifManager.SetText("高すぎて取れそうにないね...");
        yield return new WaitForSeconds(0.8f);
        serifManager.SetText(preText);
        btnManager.DisableDefece();
    }

    void GetKey ()
    {
        if(isGetKey){
            return;
        }else{
            itemManager.ItemGetAction(1,zoomKey,GameTextData.SoundSwitch.ON,true);
            // The bar's use view is turned off once the key has been taken.
            itemManager.UseItemViewDisable("up_bar");
            isGetKey = true;
        }
    }

    void SetKey ()
    {
        if(itemManager.UseItemCheck("up_st_2_key")){
            itemManager.UseItemViewDisable("up_st_2_key");
            onRockKey.Show();
            btnManager.EnableDefence();
            
            StageClear();
        }
    }

    //「スワイプしてください」x座標範囲判定
    protected override void JudgeSwipe ()
    {
        // Only a rightward swipe counts: with judgeRange 50, direction.x 60 changes the laundry,
        // while 40 or -60 does nothing.
        if (direction.x >= judgeRange){
            TransFormLaoundey();
            //「スワイプしてください」非表示
            swipeImage.SetActive(false);
        }
    }



    void TransFormLaoundey ()
    {
        // Turning swipe input off first keeps the change from running again.
        playerAction.p_スワイプを使うか = PlayerAction.isUseSwipe.使用しない;
        AudioController.Play("st_2_10_布をなど広げる");
        laundryNo[0].Hide();
        for(int i=1;i<laundryNo.Length;i++){
            laundryNo[i].SetActive(true);
        }
        laundry.SetSprite("up_6_faundry_02");
        laundry.InVailCollider();
    }

    protected override void SetStartSerif ()
    {        
        // Opens the UpRing view without sound and hides btn[2] before showing the conversation
        // line at startSerifCount.
        btnManager.GimmicAction("UpRing",GameTextData.SoundSwitch.OFF);
        btnManager.btn[2].SetActive(false);

        serifManager.EnableUpSerif(string.Empty,GameTextData.CharaName.Aladdin);
        serifManager.SetText(stageSerif.p_conversation[0].p_longSerif[startSerifCount]);
        serifManager.SetCharacter(stageSerif.p_conversation[0].p_showChara[startSerifCount]);

        // Clearing the delegate makes the null check in LateSetSerif skip it.
        ConverSation = null;
    }

    protected override void DesertRockSerif ()
    {
        serifManager.SetAladdin();
        serifManager.SetText(stageSerif.p_shortTextData[4].p_shortSerif);
    }

    protected override void MarketBoxSerif ()
    {
        serifManager.SetAladdin();
        if(isTenkeyMatch){
            serifManager.SetText(LoadStageSerif(5));
        }else if(!isTenkeyMatch && !isOpenBox){
            base.MarketBoxSerif ();
        }
    }
}
