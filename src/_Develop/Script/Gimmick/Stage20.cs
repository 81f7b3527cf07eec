/*
 * Stage 20 coin puzzle: four coins are each zoomed on and collected once into item slots 0 to 3,
 * then placed into SetCoin slots. After three placements, the sprite names of the placed coins are
 * compared in order with the serialized answer. A match fades in the sun mark, fades out the sun
 * mark and the rock, and then enables the clear collider. A mismatch empties the slots and gives
 * all four coins back. The opening conversation advances one line per call through
 * startSerifCount.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class Stage20 : GameManager
{
    [SerializeField] tk2dSprite[] shine;
    [SerializeField] tk2dSprite zoomGoldCoin;
    [SerializeField] tk2dSprite zoomFireCoin;
    [SerializeField] tk2dSprite zoomGroundCoinl;
    [SerializeField] tk2dSprite zoomSilverCoin;
    [SerializeField] tk2dSprite[] bgsetCoin;
    [SerializeField] tk2dSprite[] setCoin;
    [SerializeField] tk2dSprite sunMark;
    [SerializeField] tk2dSprite ajitMouthRock;
    [SerializeField] GameObject clearCollider;
    
    /// <summary>
    /// Number of coins placed since the last reset; reaching 3 triggers AnswerChecker, and UnMatch
    /// sets it back to 0.
    /// </summary>
    int setCount = 0;
    /// <summary>
    /// Sprite names of the placed coins in slot order; its length of 3 sets how many slots are read
    /// and compared.
    /// </summary>
    string[] playerSet = new string[3];
    /// <summary>
    /// Compared element by element and in order with playerSet, so it must also hold three names,
    /// in slot order.
    /// </summary>
    [SerializeField] string[] answer;

    bool isMaatch;    
    #region isShine
    bool isGetCoin;
    bool isGetFireCoin;
    bool isGetGroundCoin;
    bool isGetSilverCoin;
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
        if(_hit.name=="ZoomGoldCoin"){
            ZoomGoldCoin();
        }else if(_hit.name=="ItemGoldCoin"){
            GetGoldCoin();
        }else if(_hit.name=="ZoomFireCoin"){
            ZoomFireCoin();
        }else if(_hit.name=="ItemFireCoin"){
            GetFireCoin();
        }else if(_hit.name=="ZoomGroundCoin"){
            ZoomGroundCoin();
        }else if(_hit.name=="ItemGroundCoin"){
            GetGroundCoin();
        }else if(_hit.name=="ZoomSilverCoin"){
            ZoomSilverCoin();
        }else if(_hit.name=="ItemSilverCoin"){
            GetSilverCoin();
        }else if(_hit.name.Contains("SetCoin")){
            SetCoins(_hit);
        }else if(_hit.name == "ClearColldier"){
            StageClear();
        }
    }

    void SetCoins (Transform _hit)
    {
        // The seven characters of "SetCoin" are skipped, so "SetCoin2" gives slot 2; a name with
        // no number after them makes int.Parse throw.
        int i = int.Parse(_hit.name.Substring(7));
        string itemName = itemManager.GetUsingItemName();
        if(itemManager.UseItemCheck(itemName)){
            AudioController.Play("アイテムをくぼみにハメる。");
            itemManager.UseItemViewDisable(itemName);
            _hit.InVailCollider();
            _hit.Show();
            // The slot shows the item's own sprite, and its background uses the name with every
            // "b" changed to "d": up_st_20_iteme_03_b becomes up_st_20_iteme_03_d.
            setCoin[i].SetSprite(itemName);
            bgsetCoin[i].Show();
            bgsetCoin[i].SetSprite(itemName.Replace("b","d"));
            setCount ++;
        }
        // Checked on every slot tap, even when no coin was placed.
        if(setCount == 3) AnswerChecker();
    }

    void AnswerChecker ()
    {                
        for (int i=0;i<playerSet.Length;i++){
            // The answer is read from the sprites now shown, not from the order in which the coins
            // were placed.
            playerSet[i] = setCoin[i].GetCurrentSpriteDef().name;
        }

        if (answer.SequenceEqual(playerSet)){
            Match();
        }else{
            StartCoroutine("UnMatch");
        }
    }

    void Match ()
    {        
        AudioController.Play("正解音");
        FadeInSunMark();         
        serifManager.SetText(LoadCommomSerif(23));
        isMaatch = true;
    }

    void FadeInSunMark ()
    {
        // Closes any open zoom view first so the sun mark is visible.
        if(btnManager.gimmicUpFlg){
            btnManager.GimmicClose();
        }
        AudioController.Play("st_9_19_20_消滅");
        btnManager.EnableDefence();
        // Input stays blocked through the colour fade; 0.5 s after it ends, FadeOutMark runs.
        StartCoroutine(MyEffect.ColorFade(sunMark,0.8f,255,255,255,
        ()=>Invoke("FadeOutMark",.5f)));
    }

    void FadeOutMark ()
    {
        StartCoroutine(MyEffect.AlphaFade(sunMark,0.8f,0,null));
        StartCoroutine(MyEffect.AlphaFade(ajitMouthRock,0.8f,0,
        ()=> {
            serifManager.SetText(LoadStageSerif(7));
            clearCollider.VailCollider();
            btnManager.DisableDefece();
        }));
    }

    IEnumerator UnMatch ()
    {
        // The current speech is saved, the wrong-answer line is shown for 0.8 s, then the saved
        // text comes back.
        string preText = serifManager.wordsText.text;
        btnManager.EnableDefence();
        serifManager.SetText(LoadCommomSerif(24));
        yield return new WaitForSeconds(0.8f);
        // The loop indexes playerSet with setCoin's indices, so setCoin must not have more than
        // three entries.
        for (int i=0;i<setCoin.Length;i++){
            setCoin[i].Hide();
            bgsetCoin[i].Hide();
            setCoin[i].VailCollider();
            playerSet[i] = string.Empty;
        }
        itemManager.UseItemViewDisable("up_st_20_iteme_03_b");
        itemManager.UseItemViewDisable("up_st_20_iteme_01_b");
        itemManager.UseItemViewDisable("up_st_20_iteme_02_b");
        itemManager.UseItemViewDisable("up_st_20_iteme_05_b");

        // All four coins are given back silently, including the one that was never placed.
        for(int i=0;i<4;i++){
            itemManager.ItemGet(i,GameTextData.SoundSwitch.OFF);
        }
        setCount=0;
        serifManager.SetText(preText);
        btnManager.DisableDefece();
    }


    void ZoomGoldCoin ()
    {
        // Each zoom opens the view for one coin item name, and the matching Get method stores that
        // coin in its own item slot: gold 0, fire 1, ground 2, silver 3.
        btnManager.GimmicItemAction("up_st_20_iteme_03_b",GameTextData.SoundSwitch.ON);        
    }

    void ZoomFireCoin ()
    {
        btnManager.GimmicItemAction("up_st_20_iteme_01_b",GameTextData.SoundSwitch.ON);        
    }

    void ZoomGroundCoin ()
    {
        btnManager.GimmicItemAction("up_st_20_iteme_02_b",GameTextData.SoundSwitch.ON);        
    }

    void ZoomSilverCoin ()
    {
        btnManager.GimmicItemAction("up_st_20_iteme_05_b",GameTextData.SoundSwitch.ON);        
    }

    void GetGoldCoin ()
    {
        // Each Get method runs once and is blocked after that by its flag.
        if(isGetCoin){
            return;
        }else{
            itemManager.ItemGetAction(0,zoomGoldCoin,GameTextData.SoundSwitch.ON,true);
            isGetCoin = true;
        }
    }

    void GetFireCoin ()
    {
        if(isGetFireCoin){
            return;
        }else{
            itemManager.ItemGetAction(1,zoomFireCoin,GameTextData.SoundSwitch.ON,true);
            isGetFireCoin = true;
        }
    }

    void GetGroundCoin ()
    {
        if(isGetGroundCoin){
            return;
        }else{
            itemManager.ItemGetAction(2,zoomGroundCoinl,GameTextData.SoundSwitch.ON,true);
            isGetGroundCoin = true;
        }
    }

    void GetSilverCoin ()
    {
        if(isGetSilverCoin){
            return;
        }else{
            itemManager.ItemGetAction(3,zoomSilverCoin,GameTextData.SoundSwitch.ON,true);
            isGetSilverCoin = true;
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
   

        // Shows conversation 0 at line startSerifCount on each call; the counter goes up at the
        // end of every call.
        serifManager.SetText(LoadStageConversation(0,startSerifCount));
        serifManager.SetCharacter(GetConversationCharaInfo(0,startSerifCount));


        // The first call opens the upper speech box and its advance button.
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
        serifManager.EnableUpSerif(LoadStageConversation(1,0),GameTextData.CharaName.Jasmine);
    }


    protected override void St20ExitAjitSerif ()
    {
        if(isMaatch){
            serifManager.SetText(LoadStageSerif(7));
        }else{
            base.St20ExitAjitSerif ();    
        }        
    }
}
