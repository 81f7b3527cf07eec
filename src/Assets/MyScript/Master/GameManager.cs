/*
 * Runs the shared game logic for one stage scene. Awake reads the stage number from the scene
 * name, and OnEnable caches the manager singletons. Start then loads the common and per-stage
 * dialogue tables, runs the StartPerStage hook and, after a short delay, moves to the configured
 * start room. Touched transforms passed to CommonTouchAction or CommonTouchAction2D are routed by
 * object name to drawers, keypad digits, dialogue advance and close-up text, and then to virtual
 * hooks. Because nearly every reaction is virtual, a stage subclass can replace a single line of
 * text or a single response while the name routing stays here.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Inherits from Singleton&lt;GameManager&gt;, the same generic base whose Instance property this
/// class uses to reach every other manager in OnEnable.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Manager references filled in OnEnable. The handlers below use them without null checks, so
    /// OnEnable must have run before any touch is routed here.
    /// </summary>
    protected BtnManager btnManager;
    protected SerifManager serifManager;
    protected ItemManager itemManager;
    protected UIManager uiManager;
    protected StageManager stageManager;
    protected PlayerAction playerAction;
    protected Social social;
    protected GameData gameData;
    /// <summary>
    /// Text table shared by all stages, read by the Load*Commom/Common helpers and by most close-up
    /// lines.
    /// </summary>
    protected SerifText commonSerif;
    /// <summary>
    /// Text table for the current stage only. Start sets it only when nowStage is above 0, so every
    /// stage-text helper needs a stage scene.
    /// </summary>
    protected SerifText stageSerif;
    protected string sceneName;
    /// <summary>
    /// Parsed in Awake. It stays 0 when the scene name has no stage digits, and many branches below
    /// compare against it.
    /// </summary>
    protected int nowStage;
    /// <summary>
    /// A value of 0 means the player stays in whatever room the stage opens in; see SetStartRoom.
    /// </summary>
    [SerializeField] int startRoom; //ゲーム開始位置
    //テンキー
    [SerializeField] protected tk2dSprite[] tenkeyUpBtn;
    [SerializeField] protected tk2dSprite[] tenkeyDownBtn;
    [SerializeField] protected tk2dSprite[] tenkeyNumber;
    //机
    [SerializeField] protected GameObject[] openShelf;
    [SerializeField] protected GameObject[] shelfBox;
    /// <summary>
    /// Holds exactly two entries, so drawer numbers parsed from object names must be 0 or 1.
    /// </summary>
    private bool[] isOpenShelf = new bool[2];
    //宝箱
    [SerializeField] protected tk2dSprite[] bgCaveBox;
    [SerializeField] protected tk2dSprite[] bgAjitBox;
    [SerializeField] protected tk2dSprite bgMarketBox;

    //初回セリフ
    protected bool startSerifFlag;
    protected bool isEndStartSerif;
    /// <summary>
    /// Raised by one each time SetStartSerif shows the opening line.
    /// </summary>
    protected int startSerifCount;

    //最終セリフ
    protected bool lastSerifFlag;
    protected bool isEndLastSerif;
    /// <summary>
    /// Raised by one each time SetLastSerif shows the closing line.
    /// </summary>
    protected int lastSerifCount;
    //加速度センサー
    protected float X_accel;
    //スワイプ
    protected Touch playerTouch;  //タッチの情報
    /// <summary>
    /// Recorded on the Began phase; direction is always measured from this point.
    /// </summary>
    protected Vector2 sartPos;    //スワイプ：始点
    protected Vector2 direction;  //スワイプ：方向      
    protected Vector2 endPos;     //スワイプ：終点
    [SerializeField] protected float judgeRange;  //スワイプ：距離判定
    protected bool judgeSwipe;                    //スワイプ判定
    protected int swipeCount;                     //スワイプ回数
    //タップ
    [SerializeField] protected int[] tapTenkeyCount;
    [SerializeField] protected int[] tenkeyAnswer;
    /// <summary>
    /// Set true by MatchTenkey once the digits equal tenkeyAnswer.
    /// </summary>
    protected bool isTenkeyMatch;

    /// <summary>
    /// 起動時のステージ番号
    /// </summary>
    public string p_sceneName
    {
        // Returns the whole scene name string read in Awake, not a parsed number. p_nowStage holds
        // the number.
        get
        {
            return sceneName;
        }
    }
    /// <summary>
    /// ステージ数
    /// </summary>
    public int p_nowStage
    {
        // Returns 0 in scenes whose name does not parse to a stage number.
        get
        {
            return nowStage;
        }
    }
    /// <summary>
    /// ギミックがタッチされているかどうか
    /// </summary>
    protected enum OnUpSerif
    {
        On,
        OFF
    }
    protected OnUpSerif setModeForGimmic;
    protected OnUpSerif setModeForItemUp;
    //共通
    protected Action ConverSation;
    /// <summary>
    /// Raised by ClearSerif; overrides can use it to step through end-of-stage lines.
    /// </summary>
    protected int clearSerifCount;
    protected bool isClearSerif;
    protected bool ClearFlag;
    //================================================================================
    //初期化処理
    //================================================================================
    protected virtual void OnApplicationPause(bool _is)
    {
        // Unity passes false when the app returns to the foreground, so an ad is requested on
        // every resume but not on pause.
        if (_is == false)
        {
            Singleton<AdManager>.Instance.GoodAdShow();
        }
    }
    protected void Awake()
    {
        // Runs before OnEnable and Start, so nowStage is known before the dialogue tables are
        // chosen.
        sceneName = MyAction.GetSceneName();
        try
        {
            // Drops the first two characters and parses the rest. For example, a name like "xx12"
            // gives 12. A short or non-numeric name throws, the catch only logs, and nowStage
            // keeps its default of 0.
            nowStage = int.Parse(sceneName.Substring(2));
        }
        catch (Exception)
        {
            Debug.Log("ステージ数を取得できなかったよ。通常のステージ外？");
        }
    }
    protected void OnEnable()
    {
        // Unity calls OnEnable after Awake and before Start, so these references exist by the time
        // Start reads serifManager.
        btnManager = Singleton<BtnManager>.Instance;
        serifManager = Singleton<SerifManager>.Instance;
        itemManager = Singleton<ItemManager>.Instance;
        uiManager = Singleton<UIManager>.Instance;
        stageManager = Singleton<StageManager>.Instance;
        playerAction = Singleton<PlayerAction>.Instance;
    }
    protected void Start()
    {
        // Both dialogue tables come from the game data held by SerifManager.
        gameData = serifManager.p_gameData;
        commonSerif = gameData.p_serifData.p_commomSerif;
        // Stage tables are zero-based while stage numbers start at 1: stage 1 reads
        // p_stageSerif[0] and stage 12 reads p_stageSerif[11].
        if (nowStage > 0) { stageSerif = gameData.p_serifData.p_stageSerif[nowStage - 1]; }
        // Called after both tables are assigned, so StartPerStage overrides can already load text.
        StartPerStage();
        // Unity's Invoke looks the method up by its name string, so renaming SetStartRoom would
        // stop the call without a compile error. It runs 0.1 seconds after Start rather than
        // during it.
        Invoke("SetStartRoom", 0.1f);
    }
    /// <summary>
    /// ステージごとのスタート処理
    /// </summary>
    protected virtual void StartPerStage() { }
    private void SetStartRoom()
    {
        // 0 means there is no room to move to.
        if (startRoom == 0) { return; }
        // Moves from the current stage state to startRoom with the sound switched off, so no
        // room-change sound plays while the scene loads.
        btnManager.OptionalRroomToMove(btnManager.p_stageState, startRoom, GameTextData.SoundSwitch.OFF);
    }
    //================================================================================
    //画面タップの処理
    //================================================================================
    protected virtual void SetStartSerif()
    {
        // Shows common short text 0, the same entry ChairSerif uses.
        serifManager.SetText(commonSerif.p_shortTextData[0].p_shortSerif);
        startSerifCount++;
    }
    protected virtual void SetLastSerif()
    {
        // Shows common short text 1, the same entry DeskSerif uses.
        serifManager.SetText(commonSerif.p_shortTextData[1].p_shortSerif);
        lastSerifCount++;
    }
    /// <summary>
    /// Puts the scene into its cleared state. It shows the fade object, hides the speech box and
    /// closes any open close-up. It then turns off and blocks the buttons, protects the item box,
    /// and finally saves the stage.
    /// </summary>
    protected void StageClear()
    {
        if (MyExtention.ActiveSelf(uiManager.fadeAnime) == false)
        {
            uiManager.fadeAnime.gameObject.SetActive(true);
        }
        if (serifManager.words.activeSelf) { serifManager.words.SetActive(false); }
        // Passes false to GimmicClose, as CloseUpGimmic does.
        if (btnManager.gimmicUpFlg) { btnManager.GimmicClose(false); }
        if (btnManager.gimmicItemUpFlg) { btnManager.GimmicItemClose(); }
        btnManager.InVaildBtns();
        btnManager.DisableBtns();
        btnManager.EnableDefence();
        itemManager.EnableItemBoxProtect();
        stageManager.Save();
    }

    /// <summary>
    /// Has to be run with StartCoroutine. It starts the first fade, waits 0.4 seconds, then starts
    /// a second fade toward 0 on the same sprite.
    /// </summary>
    protected IEnumerator ShineEffect(tk2dSprite _sprite)
    {
        StartCoroutine(MyEffect.AlphaFade(_sprite, 0.3f, 255, null));
        yield return new WaitForSeconds(0.4f);
        StartCoroutine(MyEffect.AlphaFade(_sprite, 0.5f, 0f, null));
    }
    /// <summary>
    /// Routes a touched 3D object by its name. At most one branch of the chain runs. GimmicUpSerifs
    /// and TouchAction then run for every touch, except when the menu guard below returns early.
    /// </summary>
    public void CommonTouchAction(Transform _hit)
    {
        if (_hit.name.Contains("Character_"))
        {
            SetCharactorsSerif(_hit);
        }
        else if (_hit.name.Contains("OpenShelf"))
        {
            OpenShelf(_hit);
        }
        else if (_hit.name.Contains("CloseShelf"))
        {
            CloseShelf(_hit);
        }
        else if (_hit.name.Contains("TenkeyBtn"))
        {
            AudioController.Play("テンキーの音");
            ChangeTenkeyNumber(_hit);
        }
        else if (_hit.name == "TenkeyOkBtn")
        {
            // Runs the same answer check that every digit change already runs.
            AnswerCheckForTenkey();
        }
        else if (_hit.name == "BtnTwitterClose")
        {

            // Returning here also skips GimmicUpSerifs and TouchAction for this touch.
            if (btnManager.menu.activeSelf) { return; } //メニュー表示中は会話を進めない
            if (ConverSation != null) { ConverSation(); }
        }

        // Called with every touched name, including drawers and keypad buttons. Names without a
        // match in the chain produce no text.
        GimmicUpSerifs(_hit.name);
        TouchAction(_hit);
    }

    protected virtual void TouchAction(Transform _hit) { }

    //================================================================================
    //強く降っているか判定
    //================================================================================
    public void GetAccelerateInfo()
    {
        // Only the x axis of the device acceleration is kept.
        X_accel = Input.acceleration.x;
        JudgeAcceleAciton();
    }
    protected virtual void JudgeAcceleAciton() { }
    //================================================================================
    //オブジェクトのスワイプ操作
    //================================================================================
    public void GetTouchInfo(Transform _hit)
    {
        // Swipes are tracked only for four object and stage pairs: Laundry on 2, KeyChain on 7,
        // ItemCushion on 13 and ItemBanana on 25. Touches on any other object or stage are ignored
        // here.
        if (_hit.name == "Laundry" && nowStage == 2)
        {
            GetSwipeInfo();
        }
        else if (_hit.name == "KeyChain" && nowStage == 7)
        {
            GetSwipeInfo();
        }
        else if (_hit.name == "ItemCushion" && nowStage == 13)
        {
            GetSwipeInfo();
        }
        else if (_hit.name == "ItemBanana" && nowStage == 25)
        {
            GetSwipeInfo();
        }
    }
    private void GetSwipeInfo()
    {
        // Reads the first finger only, so the caller must call this while a touch is active.
        playerTouch = Input.GetTouch(0);
        switch (playerTouch.phase)
        {
            case TouchPhase.Began:
                sartPos = Vector2.zero;
                sartPos = playerTouch.position;
                direction = Vector2.zero;
                print("  sartPos  =========== " + sartPos);
                break;
            case TouchPhase.Moved:
                // For example, a start at (100, 200) and a current position of (160, 200) give a
                // direction of (60, 0).
                direction = playerTouch.position - sartPos;
                print("  direction  =========== " + direction);
                break;
            case TouchPhase.Ended:
                endPos = playerTouch.position;
                print("  endPos  =========== " + endPos);
                // The end-position hook runs only on the Ended phase.
                JudgeDirectionEndPos();
                break;
        }
        // JudgeSwipe runs after every phase, including Stationary and Canceled, which change no
        // fields here.
        JudgeSwipe();
    }
    protected virtual void JudgeSwipe() { }
    protected virtual void JudgeDirectionEndPos() { }
    //================================================================================
    //机
    //================================================================================
    void OpenShelf(Transform _hit)
    {
        // "OpenShelf" is nine characters, so "OpenShelf1" gives drawer 1.
        int No = int.Parse(_hit.name.Substring(9));
        AudioController.Play("姫の部屋＿引出しの開く音");
        _hit.SetActive(false);
        // Shows the paired object of the same index and records the drawer as open.
        shelfBox[No].SetActive(true);
        isOpenShelf[No] = true;
    }
    void CloseShelf(Transform _hit)
    {
        // "CloseShelf" is ten characters, so "CloseShelf0" gives drawer 0.
        int No = int.Parse(_hit.name.Substring(10));
        AudioController.Play("姫の部屋＿引出しの開く音");
        _hit.SetActive(false);
        openShelf[No].SetActive(true);
        isOpenShelf[No] = false;
    }
    //================================================================================
    //宝箱
    //================================================================================
    protected void OpenBgCaveLeftBox()
    {
        // Treasure-box helpers switch a box sprite to its opened frame. None of them switch it
        // back.
        bgCaveBox[0].SetSprite("bg_5_box_02");
    }
    protected void OpenBgCaveRightBox()
    {
        bgCaveBox[1].SetSprite("bg_5_box_02");
    }
    protected void OpenBgAjitLeftBox()
    {
        bgAjitBox[0].SetSprite("bg_11_box_02");
    }
    protected void OpenBgAjitRightBox()
    {
        bgAjitBox[1].SetSprite("bg_11_box_02");
    }
    protected void OpenBgMarketBox()
    {
        bgMarketBox.SetSprite("bg_7_box_02");
    }
    //================================================================================
    //テンキー
    //================================================================================
    protected virtual void ChangeTenkeyNumber(Transform _hit)
    {
        // Up is tested before Down. "TenkeyBtnUp" is eleven characters, so "TenkeyBtnUp2" raises
        // digit 2.
        if (_hit.name.Contains("Up"))
        {
            int No = int.Parse(_hit.name.Substring(11));
            UpTenkeyNumber(No);
            return;
        }
        if (_hit.name.Contains("Down"))
        {
            // "TenkeyBtnDown" is thirteen characters, so "TenkeyBtnDown0" lowers digit 0.
            int No = int.Parse(_hit.name.Substring(13));
            DownTenkeyNumber(No);
            return;
        }
        // Any other name is a plain digit button. "TenkeyBtn" is nine characters, so "TenkeyBtn3"
        // raises digit 3.
        int number = int.Parse(_hit.name.Substring(9));
        UpTenkeyNumber(number);
    }
    protected virtual void UpTenkeyNumber(int _no)
    {
        AudioController.Play("入力ボタン_テンキー");
        tapTenkeyCount[_no]++;
        // Wraps after 9: a digit at 9 becomes 10 and is reset to 0, and the sprite shown is
        // "menu_number_0".
        if (tapTenkeyCount[_no] == 10) { tapTenkeyCount[_no] = 0; }
        tenkeyNumber[_no].SetSprite("menu_number_" + tapTenkeyCount[_no]);
        // Checking after each change lets a correct code match without pressing OK. It can also
        // match again on later changes that land back on the answer.
        AnswerCheckForTenkey();
    }
    protected virtual void DownTenkeyNumber(int _no)
    {
        AudioController.Play("入力ボタン_テンキー");
        tapTenkeyCount[_no]--;
        // Wraps below 0: a digit at 0 becomes -1 and is reset to 9.
        if (tapTenkeyCount[_no] == -1) { tapTenkeyCount[_no] = 9; }
        tenkeyNumber[_no].SetSprite("menu_number_" + tapTenkeyCount[_no]);
        AnswerCheckForTenkey();
    }
    protected virtual void AnswerCheckForTenkey()
    {
        // SequenceEqual is true only for equal length and equal values in the same order. With an
        // answer of {3,1,4}, counts of {3,1,4} match and {4,1,3} do not.
        if (tenkeyAnswer.SequenceEqual(tapTenkeyCount))
        {
            MatchTenkey();
        }
    }
    protected virtual void MatchTenkey()
    {
        AudioController.Play("正解音");
        isTenkeyMatch = true;
    }
    protected virtual void TenkeyInVail()
    {
        // Loops over the length of tenkeyUpBtn and indexes tenkeyDownBtn with the same i, so the
        // down array must be at least as long. Null entries are skipped.
        for (int i = 0; i < tenkeyUpBtn.Length; i++)
        {
            if (tenkeyUpBtn[i] != null) { MyExtention.InVailCollider(tenkeyUpBtn[i]); }
            if (tenkeyDownBtn[i] != null) { MyExtention.InVailCollider(tenkeyDownBtn[i]); }
        }
    }
    /// <summary>
    /// Saves the current speech text and blocks input for 0.8 seconds. It then lifts the block and
    /// puts the saved text back, which undoes any text set during the wait.
    /// </summary>
    protected virtual IEnumerator UnMatcTenkey()
    {
        AudioController.Play("キーエラー");
        string pretext = serifManager.wordsText.text;
        btnManager.EnableDefence();
        yield return new WaitForSeconds(0.8f);
        btnManager.DisableDefece();
        serifManager.SetText(pretext);
    }

    //================================================================================
    //ギミックアップ時のセリフ
    //================================================================================
    public void GimmicUpSerifs(string _name)
    {
        // First match wins. Roof names use Contains, so suffixed roof objects still match. Later
        // entries check nowStage because the same object name can exist in several stages with
        // different text.
        if (setModeForGimmic == OnUpSerif.OFF) { return; }
        if (_name == "Gimmic_UpChair") { ChairSerif(); }
        else if (_name == "Gimmic_UpDesk") { DeskSerif(); }
        else if (_name == "Gimmic_UpPrisonWall") { PrisonWallSerif(); }
        else if (_name == "Gimmic_UpBone") { BoneSerif(); }
        else if (_name == "Gimmic_UpRock") { DesertRockSerif(); }
        else if (_name.Contains("Gimmic_UpRoofLeft")) { RoofLeftSerif(); }
        else if (_name.Contains("Gimmic_UpRoofRight")) { RoofRightSerif(); }
        else if (_name == "Gimmic_UpLaundry") { LaundrySerif(); }
        else if (_name == "Gimmic_UpFruitStore") { FruitStoreSerif(); }
        else if (_name == "Gimmic_UpMarketBox") { MarketBoxSerif(); }
        else if (_name == "Gimmic_UpJewelStore") { JewelStoreSerif(); }
        else if (_name == "Gimmic_UpVaseStore") { VaseStoreSerif(); }
        else if (_name == "Gimmic_UpLeftBox") { GoldLeftBoxSerif(); }
        else if (_name == "Gimmic_UpRightBox") { GoldRightBoxSerif(); }
        else if (_name == "Gimmic_UpLeftCandle" || _name == "Gimmic_UpRightCandle") { CaveCandleSerif(); }
        else if (_name == "Gimmic_UpFloor") { GoldFloorSerif(); }
        else if (_name == "Gimmic_UpMirror") { MirrorSerif(); }
        else if (_name == "Gimmic_UpTeaPot") { TeaPotSerif(); }
        else if (_name == "Gimmic_UpPrincessBed") { PrincessBedSerif(); }
        else if (_name == "Gimmic_UpVases") { PrincessVaseSerif(); }
        else if (_name == "Gimmic_UpShelf") { PrincessShelfSerif(); }
        else if (_name == "Gimmic_UpTabel") { PrincessTableSerif(); }
        else if (_name == "Gimmic_UpTenkey") { TenkeySerif(); }
        else if (_name == "Gimmic_UpAjitLeftBox") { AjitLeftBoxSerif(); }
        else if (_name == "Gimmic_UpAjitRightBox") { AjitRightBoxSerif(); }
        else if (_name == "Gimmic_UpAjitLeftCandle") { AjitLeftCandleSerif(); }
        else if (_name == "Gimmic_UpAjitRightCandle") { AjitRightCandleSerif(); }
        else if (_name == "Gimmic_UpAjitFloor") { AjitFloorSerif(); }
        else if (_name == "Gimmic_UpLamp") { LampSerif(); }
        else if (_name == "Gimmic_UpInduction") { InductionSerif(); }
        else if (_name == "Gimmic_UpDesertBox") { St5DesertBoxSerif(); }
        else if (_name == "Gimmic_UpSt6Neklace") { St6NeklaceSerif(); }
        else if (_name == "Gimmic_UpGoldVase") { St8GoldVaseSerif(); }
        else if (_name == "Gimmic_UpMouth") { St9MagicCaveMouthSerif(); }
        else if (_name == "Gimmic_UpFloorHint") { St9MagicCaveFloorHintSerif(); }
        else if (_name == "Gimmic_UpTenkeyBox" && nowStage == 10) { St10PrincessBoxSerif(); }
        else if (_name == "Gimmic_UpPanelTenkey" && nowStage == 12) { St12ColorPanelSerif(); }
        else if (_name == "Gimmic_UpDiary" && nowStage == 13) { St13DiarySerif(); }
        else if (_name == "Gimmic_UpLeaf" && nowStage == 18) { St18BrokenLeafSerif(); }
        else if (_name == "Gimmic_UpAjitMouth" && nowStage == 20) { St20ExitAjitSerif(); }
        else if (_name == "Gimmic_UpMarkHolder" && nowStage == 20) { St20StepPictureSerif(); }
        else if (_name == "Gimmic_UpAjitVase" && nowStage == 20) { St20VaseSerif(); }
        else if (_name == "Gimmic_UpWaterCup" && nowStage == 21) { St21WaterCupSerif(); }
        else if (_name == "Gimmic_UpCushion" && nowStage == 23) { St23ColorFullCushionSerif(); }
    }
    //================================================================================
    //アイテムアップ時のセリフ
    //================================================================================ 
    public void ItemUpSerifs(string _name)
    {
        // First match wins. "up_st_5_key" is handled for stages 5 to 8 and again from stage 16 on,
        // so on stages 9 to 15 it shows nothing. "up_cane" is handled only on stages 9 and 19.
        if (setModeForItemUp == OnUpSerif.OFF) { return; }
        if (_name == "up_ice_ax") { St1PickelSerif(); }
        else if (_name == "up_bar") { St2BarSerif(); }
        else if (_name == "up_st_2_key" || _name == "up_st_3_key") { St2KeySerif(); }
        else if (_name == "up_neklace") { St3NeklaceSerif(); }
        else if (_name.Contains("up_st_4_gem_")) { St4JewelSerif(); }
        else if (_name == "up_knife") { St4KinfeSerif(); }
        else if (_name == "up_st_5_key" && 5 <= nowStage && nowStage <= 8) { St5_8KeyfeSerif(); }
        else if (_name == "up_jug") { St6WateringSerif(); }
        else if (_name == "up_8_teapot_02") { St7TeaPotSerif(); }
        else if (_name == "up_teacup_01") { St7TeaCupSerif(); }
        else if (_name == "up_cane" && nowStage == 9) { St9MagicStickSerif(); }
        else if (_name == "up_ring" && nowStage == 10) { St10SnakeRingSerif(); }
        else if (_name == "up_mika" && nowStage == 10) { St10MikaSerif(); }
        else if (_name == "up_fan" && nowStage == 10) { St10FanSerif(); }
        else if (_name == "up_princess" && nowStage == 10) { St10PrincessRingSerif(); }
        else if (_name == "up_clue_01" || _name == "up_clue_02" || _name == "up_clue_03") { St11_13UnkownPaperSerif(); }
        else if (_name == "up_st_hint_5_9") { St11HintBookSerif(); }
        else if (_name == "up_st_11_items_01") { St12NeklaceSerif(); }
        else if (_name == "up_st_11_items_02") { St12EarRingSerif(); }
        else if (_name == "up_st_11_items_03") { St12ShoesSerif(); }
        else if (_name == "up_st_13_cashion") { St13CushionSerif(); }
        else if (_name == "up_naihu") { St13_KinfeSerif(); }
        else if (_name == "up_5_candle") { St13_CaveCandleSerif(); }
        else if (_name == "up_st_14_sword_02") { St14OnlyHandleSerif(); }
        else if (_name == "up_st_14_sword_01") { St14OnlySowrdSerif(); }
        else if (_name == "items_st_14_sword") { St14SowrdSerif(); }
        else if (_name == "up_st_14_cloth") { St14ClothSerif(); }
        else if (_name == "up_st_15_iteme_01") { St15NeclaceSerif(); }
        else if (_name == "up_st_15_iteme_02" || _name == "up_st_15_iteme_03" || _name == "up_st_15_iteme_04") { St15PearlSerif(); }
        else if (_name == "up_smallKinfe") { St13_KinfeSerif(); }
        else if (_name == "up_st_5_key" && 16 <= nowStage) { St5_8KeyfeSerif(); }
        else if (_name == "up_st_16_iteme_01") { St16JewelSerif(); }
        else if (_name == "up_diary_01") { St16CloseDiarySerif(); }
        else if (_name == "up_st_16_hint_02") { St16OpenDiarySerif(); }
        else if (_name == "up_apple_01") { St17BlueAppleSerif(); }
        else if (_name == "up_leaf_01" || _name == "up_leaf_02") { St18BrokenLeafSerif(); }
        else if (_name == "items_leaf_02") { St18LeafSerif(); }
        else if (_name == "up_sword" && nowStage == 18) { St18GoldSowrdSerif(); }
        else if (_name == "up_st_4_gem_1") { St19RedJewelSerif(); }
        else if (_name == "up_cane" && nowStage == 19) { St9MagicStickSerif(); }
        else if (_name == "up_st_20_iteme_03_b") { St20GoldCoinSerif(); }
        else if (_name == "up_st_20_iteme_01_b") { St20FireCoinSerif(); }
        else if (_name == "up_st_20_iteme_02_b") { St20GroundCoinSerif(); }
        else if (_name == "up_st_20_iteme_05_b") { St20SilverCoinSerif(); }
        else if (_name == "up_screw_04") { St21ScrewSerif(); }
        else if (_name == "up_items_02") { St23LeafSerif(); }
        else if (_name == "up_st_24_items") { St24CandleSerif(); }
        else if (_name == "up_st_25_items_01") { St25BananaSerif(); }
        else if (_name == "up_st_25_items_02") { St25PealedBananaSerif(); }
    }
    //2Dボタン//
    public void CommonTouchAction2D(Transform _2Dhit)
    {
        // Handles 2D overlay buttons: advancing the current dialogue and closing an open close-up.
        // TouchAction2D then runs for every 2D hit.
        if (_2Dhit.name == "WordsAdbance")
        {
            if (ConverSation != null) { ConverSation(); }
        }
        else if (_2Dhit.name == "WordsClose")
        {
            CloseUpGimmic();
        }

        TouchAction2D(_2Dhit);
    }
    protected virtual void TouchAction2D(Transform _hit) { }
    /// <summary>
    /// Closes whichever close-up views are open, the same way StageClear does.
    /// </summary>
    private void CloseUpGimmic()
    {
        if (btnManager.gimmicUpFlg) { btnManager.GimmicClose(false); }
        if (btnManager.gimmicItemUpFlg) { btnManager.GimmicItemClose(); }
    }
    //================================================================================
    //セリフでキャラを表示するかどうか
    //================================================================================
    protected int GetSerifLength(int _no)
    {
        // Returns the last valid line index, not the count. A conversation with 4 lines gives 3.
        return stageSerif.p_conversation[_no].p_longSerif.Length - 1;
    }
    protected GameTextData.CharaName GetConversationCharaInfo(int _oneNo, int _twoNo)
    {
        // Returns the character shown for line _twoNo of conversation _oneNo in the stage table.
        return stageSerif.p_conversation[_oneNo].p_showChara[_twoNo];
    }
    protected GameTextData.CharaName GetStageSerifCharaInfo(int _no)
    {
        return stageSerif.p_shortTextData[_no].p_showChara;
    }
    void SetCharactorsSerif(Transform _hit)
    {
        // Plays the sound first, then picks the first character name found as a substring of the
        // object name.
        AudioController.Play("アイテムゲット_アイテムアップ");
        if (_hit.name.Contains("Unknown"))
        {
            UnknownSerif();
        }
        else if (_hit.name.Contains("Jasmine"))
        {
            JasmineSerif();
        }
        else if (_hit.name.Contains("ThiefA"))
        {
            ThiefASerif();
        }
        else if (_hit.name.Contains("ThiefB"))
        {
           ThiefBSerif();
        }
        else if (_hit.name.Contains("Jaffer"))
        {
            JafferSerif();
        }
    }

    protected virtual void UnknownSerif()
    {
        serifManager.EnableUpSerif(LoadCommonConversation(0, 0), GameTextData.CharaName.Unknown);
    }
    protected virtual void JasmineSerif()
    {
        // Sets the Jasmine portrait before the text from common conversation 1.
        serifManager.SetJasmine();
        serifManager.EnableUpSerif(LoadCommonConversation(1, 0), GameTextData.CharaName.Jasmine);
    }
    protected virtual void ThiefASerif()
    {
        // Reads the current stage's short text 4, so the same call shows different text in
        // different stages.
        serifManager.EnableUpSerif(LoadStageSerif(4), GameTextData.CharaName.ThiefA);
    }
    protected virtual void ThiefBSerif()
    {
        serifManager.EnableUpSerif(LoadStageConversation(2, 0), GameTextData.CharaName.ThiefB);
    }
    protected virtual void JafferSerif()
    {
        serifManager.EnableUpSerif(LoadStageConversation(1, 0), GameTextData.CharaName.Jaffer);
    }
    protected virtual void ClearSerif()
    {
        // The base only counts calls. Overrides build the clear dialogue on top of the count.
        clearSerifCount++;
    }

    //================================================================================
    // 共通
    //================================================================================
    protected string LoadCommomSerif( int _no )
    {
        // Index helpers into the two tables. An index past the end of a table fails at the access,
        // and the stage helpers need stageSerif to be set.
        return commonSerif.p_shortTextData[_no].p_shortSerif;
    }
    protected string LoadStageSerif( int _no  )
    {
        return stageSerif.p_shortTextData[_no].p_shortSerif;
    }
    protected string LoadCommonConversation( int _oneNo, int _twoNo )
    {
        return commonSerif.p_conversation[_oneNo].p_longSerif[_twoNo];
    }
    protected string LoadStageConversation( int _oneNo, int _twoNo )
    {
        return stageSerif.p_conversation[_oneNo].p_longSerif[_twoNo];
    }
    protected virtual IEnumerator SetUnMatchSerif()
    {
        // Like UnMatcTenkey, but it shows a fixed failure line for 0.8 seconds while input is
        // blocked, then restores the earlier text.
        string pretext = serifManager.wordsText.text;
        btnManager.EnableDefence();
        serifManager.SetText("違うみたい・・・");
        yield return new WaitForSeconds(0.8f);
        serifManager.SetText(pretext);
        btnManager.DisableDefece();

    }
    
    //================================================================================
    // ギミック
    //================================================================================
    protected virtual void ChairSerif()
    {
        // Close-up lines follow one pattern: set the Aladdin portrait, then show a common or stage
        // short text. Overrides can swap in different text for a stage.
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[0].p_shortSerif);
    }
    protected virtual void DeskSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[1].p_shortSerif);
    }
    protected virtual void RoofLeftSerif()
    {
        serifManager.SetAladdin();
        // Stages up to 4, and a nowStage of 0, use entry 2, while later stages use entry 3. For
        // example, stage 3 gives 2 and stage 5 gives 3.
        if (nowStage <= 4)
        {
            serifManager.SetText(commonSerif.p_shortTextData[2].p_shortSerif);
        }
        else
        {
            serifManager.SetText(commonSerif.p_shortTextData[3].p_shortSerif);
        }
    }
    protected virtual void RoofRightSerif()
    {
        serifManager.SetAladdin();
        // Same stage split and entries as the left roof.
        if (nowStage <= 4)
        {
            serifManager.SetText(commonSerif.p_shortTextData[2].p_shortSerif);
        }
        else
        {
            serifManager.SetText(commonSerif.p_shortTextData[3].p_shortSerif);
        }
    }
    protected virtual void BoneSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[4].p_shortSerif);
    }
    protected virtual void DesertRockSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[5].p_shortSerif);
    }
    protected virtual void FruitStoreSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[6].p_shortSerif);
    }
    protected virtual void VaseStoreSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[7].p_shortSerif);
    }
    protected virtual void LaundrySerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[8].p_shortSerif);
    }
    protected virtual void MarketBoxSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[9].p_shortSerif);
    }
    protected virtual void JewelStoreSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[10].p_shortSerif);
    }
    protected virtual void GoldLeftBoxSerif()
    {
        serifManager.SetAladdin();
        // The left and right gold boxes share entry 11.
        serifManager.SetText(commonSerif.p_shortTextData[11].p_shortSerif);
    }
    protected virtual void GoldRightBoxSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[11].p_shortSerif);
    }
    protected virtual void CaveCandleSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[12].p_shortSerif);
    }
    protected virtual void GoldFloorSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[13].p_shortSerif);
    }
    protected virtual void PrincessBedSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[14].p_shortSerif);
    }
    protected virtual void SideTableSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[15].p_shortSerif);
    }
    protected virtual void MirrorSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[16].p_shortSerif);
    }
    protected virtual void TeaPotSerif()
    {
        serifManager.SetAladdin();
        // Reads entry 25 through the helper. It is the same common table as the direct accesses
        // around it.
        serifManager.SetText(LoadCommomSerif(25));
    }
    protected virtual void PrincessShelfSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[17].p_shortSerif);
    }
    protected virtual void PrincessVaseSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[18].p_shortSerif);
    }
    protected virtual void PrincessTableSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[19].p_shortSerif);
    }
    protected virtual void AjitLeftBoxSerif()
    {
        serifManager.SetAladdin();
        // Both hideout boxes share entry 20, and both hideout candles below share entry 21.
        serifManager.SetText(commonSerif.p_shortTextData[20].p_shortSerif);
    }
    protected virtual void AjitRightBoxSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[20].p_shortSerif);
    }
    protected virtual void AjitLeftCandleSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[21].p_shortSerif);
    }
    protected virtual void AjitRightCandleSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[21].p_shortSerif);
    }
    protected virtual void AjitFloorSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[22].p_shortSerif);
    }
    protected virtual void TenkeySerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[27].p_shortSerif);
    }
    protected virtual void LampSerif()
    {
        serifManager.SetAladdin();
        // The two conditions cover every stage: stage 20 gives entry 28 and stage 21 gives entry
        // 29.
        if (nowStage <= 20)
        {
            serifManager.SetText(commonSerif.p_shortTextData[28].p_shortSerif);
        }
        else if (nowStage >= 21)
        {
            serifManager.SetText(commonSerif.p_shortTextData[29].p_shortSerif);
        }
    }
    protected virtual void InductionSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(commonSerif.p_shortTextData[30].p_shortSerif);
    }
    protected virtual void PrisonWallSerif()
    {
        serifManager.SetAladdin();
        // From here on, close-up lines read the current stage table, so the same index names
        // different text in each stage.
        serifManager.SetText(stageSerif.p_shortTextData[1].p_shortSerif);
    }
    protected virtual void St5DesertBoxSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(stageSerif.p_shortTextData[4].p_shortSerif);
    }
    protected virtual void St8GoldVaseSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(stageSerif.p_shortTextData[0].p_shortSerif);
    }
    protected virtual void St9MagicCaveMouthSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(stageSerif.p_shortTextData[0].p_shortSerif);
    }
    protected virtual void St9MagicCaveFloorHintSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(stageSerif.p_shortTextData[2].p_shortSerif);
    }
    protected virtual void St10PrincessBoxSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(stageSerif.p_shortTextData[4].p_shortSerif);
    }
    protected virtual void St12ColorPanelSerif()
    {
        serifManager.SetAladdin();
        // Shares common entry 27 with TenkeySerif.
        serifManager.SetText(LoadCommomSerif(27));
    }
    protected virtual void St13DiarySerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(2));
    }
    protected virtual void St20ExitAjitSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(0));
    }
    protected virtual void St20StepPictureSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(4));
    }
    protected virtual void St20VaseSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(6));
    }
    protected virtual void St21WaterCupSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(0));       
    }
    protected virtual void St23ColorFullCushionSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(0));
    }
    //================================================================================
    // アイテム
    //================================================================================
    protected virtual void St1PickelSerif()
    {
        // Item lines read the current stage table. ItemUpSerifs limits most of them by name alone,
        // and a few by stage.
        serifManager.SetAladdin();
        serifManager.SetText(stageSerif.p_shortTextData[0].p_shortSerif);
    }
    protected virtual void St2BarSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(stageSerif.p_shortTextData[1].p_shortSerif);
    }
    protected virtual void St2KeySerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(stageSerif.p_shortTextData[2].p_shortSerif);
    }
    protected virtual void St3NeklaceSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(1));
    }
    protected virtual void St4JewelSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(0));
    }
    protected virtual void St4KinfeSerif()
    {
        serifManager.SetAladdin();
        // Stage 15 reads stage entry 3, and every other stage reads entry 1.
        if (nowStage == 15)
        {
            serifManager.SetText(LoadStageSerif(3));
        }
        else
        {
            serifManager.SetText(LoadStageSerif(1));
        }
    }
    protected virtual void St5_8KeyfeSerif()
    {
        serifManager.SetAladdin();
        // Reached for "up_st_5_key" on stages 5 to 8 and from 16 on, and always shows common entry
        // 26.
        serifManager.SetText(LoadCommomSerif(26));
    }
    protected virtual void St6WateringSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(2));
    }
    protected virtual void St6NeklaceSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(3));
    }
    protected virtual void St6PerfumeSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(4));
    }
    protected virtual void St7TeaPotSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(3));
    }
    protected virtual void St7TeaCupSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(4));
    }
    protected virtual void St9MagicStickSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(1));
    }
    protected virtual void St10SnakeRingSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(0));
    }
    protected virtual void St10MikaSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(1));
    }
    protected virtual void St10FanSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(2));
    }
    protected virtual void St10PrincessRingSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(3));
    }
    protected virtual void St11_13UnkownPaperSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(0));
    }
    protected virtual void St11HintBookSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(1));
    }
    protected virtual void St12NeklaceSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(1));
    }
    protected virtual void St12EarRingSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(2));
    }
    protected virtual void St12ShoesSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(3));
    }
    protected virtual void St13CushionSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(6));
    }
    protected virtual void St13_KinfeSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(1));
    }
    protected virtual void St13_CaveCandleSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(8));
    }
    protected virtual void St14OnlyHandleSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(2));
    }
    protected virtual void St14OnlySowrdSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(1));
    }
    protected virtual void St14ClothSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(0));
    }
    protected virtual void St14SowrdSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(3));
    }
    protected virtual void St15NeclaceSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(0));
    }
    protected virtual void St15PearlSerif()
    {
        serifManager.SetAladdin();
        // All three pearl item names share stage entry 2.
        serifManager.SetText(LoadStageSerif(2));
    }
    protected virtual void St16JewelSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(0));
    }
    protected virtual void St16CloseDiarySerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(1));
    }
    protected virtual void St16OpenDiarySerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(2));
    }
    protected virtual void St17BlueAppleSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(0));
    }
    protected virtual void St18BrokenLeafSerif()
    {
        // Reached both from the Gimmic_UpLeaf close-up on stage 18 and from the two broken-leaf
        // item names.
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(0));
    }
    protected virtual void St18LeafSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(1));
    }
    protected virtual void St18GoldSowrdSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(2));
    }
    protected virtual void St19RedJewelSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(0));
    }
    protected virtual void St20GoldCoinSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(3));
    }
    protected virtual void St20GroundCoinSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(2));
    }
    protected virtual void St20SilverCoinSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(8));
    }
    protected virtual void St20FireCoinSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(1));
    }
    protected virtual void St21ScrewSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(1));
    }
    protected virtual void St23LeafSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(1));
    }
    protected virtual void St24CandleSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(0));
    }
    protected virtual void St25BananaSerif()
    {
        serifManager.SetAladdin();
        serifManager.SetText(LoadStageSerif(0));
    }
    protected virtual void St25PealedBananaSerif()
    {
        serifManager.SetAladdin();
        // The peeled banana reads stage entry 1, one after the whole banana.
        serifManager.SetText(LoadStageSerif(1));
    }
}
