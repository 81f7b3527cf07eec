/*
 * Turns taps on named scene objects into room moves, gimmick and item zooms, menu toggles and item
 * use, with BtnAction and BtnAction2D routing each tap by object name. Rooms are the BG objects in
 * stageSet. A move swaps the room being left with the destination, so the destination sits at the
 * saved center, and the room number is kept both in stateNo and in Session. A gimmick zoom moves a
 * child of the Gimmic object to a fixed spot and records its name in a short history, and an item
 * zoom can open on top of it. After each change BtnSetter picks which arrow and return buttons are
 * visible.
 */
using UnityEngine;
using System.Collections;
using GameTextData;
public class BtnManager : Singleton<BtnManager>
{
    //=== 変数宣言 ==================================
    private SerifManager serifManager;      //台詞管理
    private UIManager uiManager;            //UI管理
    private ItemManager itemManager;        //プレイヤーアイテム管理
    private GameManager gameManager;        //ゲーム進行管理

    /// <summary>
    /// Stage number parsed in Start from the scene name after its first two characters; it decides
    /// how many BG rooms exist and which stages get special return handling.
    /// </summary>
    public int nowStage;    //現在のステージ

    /// <summary>
    /// Start fills five sprites: 0 BtnLeft, 1 BtnRight, 2 BtnClose, 3 BtnReturn, 4 BtnClose2. The
    /// BtnName values index into this array, and index 3 has no enum member.
    /// </summary>
    public UISprite[] btn;              //ボタンUISprite
    public GameObject menu;             //メニュー
    public GameObject menuCollider;     //メニュー用コライダ
    public GameObject wordsCollider;
    public tk2dSprite btnMenu;      //メニューボタン


    /// <summary>
    /// True while a child of the Gimmic object is zoomed. It is set even when no child matches the
    /// requested name, and only GimmicClose or GimmicClose2 clear it.
    /// </summary>
    public bool gimmicUpFlg;        //ギミック拡大中か
    public string gimmicUpName;     //拡大名保持用
    private int gimmicChildNum;     //ギミック＿子要素数
    private GameObject[] gimmicChild;       //ギミック＿子要素の数だけ回す用
    private GameObject gimmic;              //ギミック
    private GameObject gimmicNowChoice;     //選択中のギミック
    /// <summary>
    /// World positions of each Gimmic child, recorded in Start and used to put a zoomed child back
    /// when it is closed.
    /// </summary>
    private Vector3[] gimmicChildPos;       //ギミック子供たちの元位置保存用


    /// <summary>
    /// Same roles as the gimmick fields above, but for children of the GimmicItem object, whose
    /// names carry an "Item_" prefix.
    /// </summary>
    public bool gimmicItemUpFlg;       //ギミック拡大中か
    public string gimmicItemUpName;    //拡大名保持用
    private int gimmicItemChildNum;     //ギミック＿子要素数  
    private GameObject[] gimmicItemChild;       //ギミック＿子要素の数だけ回す用
    private GameObject gimmicItem;              //ギミック
    private GameObject gimmicItemNowChoice;     //選択中のギミック
    private Vector3[] gimmicItemChildPos;       //ギミック子供たちの元位置保存用


    /// <summary>
    /// Indexed by room number: entry i holds the object named "BG" + i. For stages up to 13, only
    /// entries 0 to 8 are filled.
    /// </summary>
    public GameObject[] stageSet;   //ステージ位置の保存・移動用
    public Vector3[] stagePos;      //ステージの位置保存用

    /// <summary>
    /// Room now shown at the center, copied back from Session after every move; StageMove reads it
    /// as the destination index.
    /// </summary>
    private int stageState;     //ステージ状態 ※ステージ変え情報保持用
    /// <summary>
    /// Working room number. ControlStateNo rewrites it after an arrow press, and BtnSetter and its
    /// helpers read it to pick the visible buttons.
    /// </summary>
    private int stateNo;		//ステージ部屋番号
    private int prevStageState;     //1つ前のステージ

    /// <summary>
    /// Position of BG0 at scene start, where StageMove places each room it moves to.
    /// </summary>
    private Vector3 tempCenterPos;      //ステージ中央保存用

    public UISprite wordsClose;     //台詞強制終了用ボタン
    public UISprite wordsAdbance;      //台詞進行用ボタン
    public UILabel wordsText;       //台詞文
    public UIInput wordsInputValue; //台詞入力ボックス
    private UISprite wordsCharaLeft;    //台詞立ち絵左
    private UISprite wordsCharaRight;   //台詞立ち絵右
    private UISprite btnLeft;         //移動ボタン左

    /// <summary>
    /// Zoom history used as a stack with slots 1 to 4. gimmicUpCount points at the top entry, and
    /// slot 0 is never written.
    /// </summary>
    private string[] registerGimmicUpName = new string[5];

    private string beforeScene;     //前のシーン保存用

    public GameObject defenceCollier;  //バックコライダ
    public GameObject uIDefenceCollider;    //崖コライダ
    private bool failGetStageNo;    //ステージ取得に失敗したかのフラグ

    /// <summary>
    /// Depth of the zoom history; RegisterGimmicUp raises it (capped at 4) and GimmicClose lowers
    /// it.
    /// </summary>
    public int gimmicUpCount;


    //アクセサ
    public int p_stageState { get { return stageState; } }
    public int p_stateNo { get { return stateNo; } }

    /// <summary>
    /// Percent chance, 0 to 100, that closing the menu shows an interstitial; 0 turns it off.
    /// </summary>
    private int adShowRate = 0;

    //btn[]の添字
    public enum BtnName
    {
        Item = 0,       //左の移動ボタン
        File = 1,       //右の移動ボタン
        Close = 2,      //閉じるボタン
        ItemClose = 4,  //アイテム拡大の閉じるボタン
    }


    //=== 関数宣言 ==================================
    private void Awake()
    {
        // イベント表示率を取得しておく
        adShowRate = PlayerPrefs.GetInt("show_interstitial_rate_menu", 0);
    }


	/// <summary>
	/// Runs as a coroutine. It caches the managers and finds rooms, buttons and zoomable children
	/// by object name, then hides the menu after a short wait, so the menu stays active for the
	/// first 0.1 seconds of the scene.
	/// </summary>
	IEnumerator Start ()
    {
        // For a scene name such as "xx13" this yields 13; int.Parse throws if the remaining
        // characters are not a number.
        nowStage = int.Parse(Application.loadedLevelName.Substring(2));

        serifManager = SerifManager.Instance;
        itemManager = ItemManager.Instance;
        uiManager = UIManager.Instance;
        gameManager = GameManager.Instance;

        gimmic = GameObject.Find("Gimmic");
        gimmicItem = GameObject.Find("GimmicItem");

        //ボタンの初期化処理
        btn = new UISprite[5];

        //ステージ背景関係の実例化
        stageSet = new GameObject[11]/*全ての背景数分*/;
        stagePos = new Vector3[11]/*全ての背景数分*/;

        stageState = 0;
        for (int i = 0; i < stageSet.Length; i++)       //ステージの数
        {
            // Stages 13 and below have only BG0 to BG8, so the loop stops before index 9 and
            // entries 9 and 10 stay null.
            if (nowStage <= 13 && i == 9) { break; }
             
            //それぞれのステージをフィールドで作成したヒエラルキー上のOBJより探し、配列に保存
            stageSet[i] = GameObject.Find("BG" + i.ToString());

            //移動しないステージ展開用 座標
            stagePos[i] = stageSet[i].transform.localPosition;

        }

        //中央保存
        tempCenterPos = stageSet[0].transform.position;

        // Every scene starts in room 0, and ArrowMove reads the room back from this Session key.
        Session.SetInt("部屋番号", 0);

        //各ボタンへの登録
        btn[0] = GameObject.Find("BtnLeft").GetComponent<UISprite>();   //ボタンのUIを取得
        btn[1] = GameObject.Find("BtnRight").GetComponent<UISprite>();   //ボタンのUIを取得
        btn[2] = GameObject.Find("BtnClose").GetComponent<UISprite>();   //ボタンのUIを取得
        btn[3] = GameObject.Find("BtnReturn").GetComponent<UISprite>();   //ボタンのUIを取得
        btn[4] = GameObject.Find("BtnClose2").GetComponent<UISprite>();   //ボタンのUIを取得

        for (int i = 0; i < btn.Length; i++)     //ボタンの数
        {

            //左右の移動ボタン以外は非表示
            if(i !=0 && i != 1)
            {
                // Only the two arrows start visible; close, return and item close appear later
                // through the zoom and BtnSetter logic.
                btn[i].SetActive(false);    //それ以外であればfalse
            }
        }

        wordsClose.SetActive(false);    //会話閉じるボタン
		wordsAdbance.SetActive(false);		//会話進めるボタン

        //初期化
        gimmicUpName = string.Empty;
        //子の要素数を探す
        gimmicChildNum = gimmic.transform.childCount;
        //配列化
        gimmicChild = new GameObject[gimmicChildNum];
        gimmicChildPos = new Vector3[gimmicChildNum];
        //要素数を探して配列化する
        for (int i = 0; i < gimmicChildNum; i++)
        {
            gimmicChild[i] = gimmic.transform.GetChild(i).gameObject;
            // Saved so GimmicClose and GimmicClose2 can return a zoomed child to where it started.
            gimmicChildPos[i] = gimmicChild[i].transform.position;
        }

        //初期化
        gimmicItemUpName = string.Empty;
        //子の要素数を探す
        gimmicItemChildNum = gimmicItem.transform.childCount;
        //配列化
        gimmicItemChild = new GameObject[gimmicItemChildNum];
        gimmicItemChildPos = new Vector3[gimmicItemChildNum];

        //要素数を探して配列化する
        for (int i = 0; i < gimmicItemChildNum; i++)
        {
            gimmicItemChild[i] = gimmicItem.transform.GetChild(i).gameObject;
            // Same bookkeeping for item children, which GimmicItemClose uses to put a zoomed item
            // back.
            gimmicItemChildPos[i] = gimmicItemChild[i].transform.position;
        }

        yield return new WaitForSeconds(0.1f);

        menu.SetActive(false);  //メニューオブジェクト非表示
    }

    /// <summary>
    /// Routes a tapped 3D object by its name. Lengths are checked before text, so each prefix form
    /// expects a fixed length: "UseItem" plus exactly one character, e.g. "UseItem3" uses item 3.
    /// </summary>
    public void BtnAction(Transform _hit)
    {
        string _name = _hit.name;

        if (_name.Length == 8/*文字数（角数）*/ && _name.Substring(0, 7) == "UseItem")
        {
            itemManager.UseItem(int.Parse(_name.Substring(7)));
        }
        else if (_name.Length == 7 && _name == "BtnMenu")
        {
            MenuDisp(true);
        }
        else if (_name.Length == 9 && _name == "MenuClose")
        { 
            MenuDisp(false);
        }

        else if (_name.Length >= 7 && _name.Substring(0, 6) == "Gimmic")
        {
            // Substring(7) drops "Gimmic" and the character after it, so "Gimmic_Door" opens the
            // zoom for the child named "Door".
            GimmicAction(_name.Substring(7), SoundSwitch.ON);
        }
        else if (_hit.name == "GoToPrison")
        {
            GoToProson();
        }
        else if (_hit.name == "BgCave")
        {
            GoToCave();
        }
        else if (_hit.name == "GoToPrincessRoom")
        { 
            GoToPrincessRoom();
        }
        else if (_hit.name == "GoToAjit")
        {
            GoToAjit();
        }

        // Checked separately from the chain above. "Item" followed by one or two digits picks up
        // that item, e.g. "Item12" gives ItemGet(12); a non-numeric tail makes int.Parse throw.
        if (_name.Length == 5 || _name.Length == 6)
        {
            if (_name.Substring(0, 4) == "Item")
            {
                itemManager.ItemGet(int.Parse(_name.Substring(4)), SoundSwitch.ON);
            }
        }
    }


    /// <summary>
    /// Routes taps on 2D UI buttons by name to the arrows, return, the zoom close buttons,
    /// conversation close and menu close.
    /// </summary>
    public void BtnAction2D(Transform _hit)
    {
        string _name = _hit.name;

        //ボタン系コールバック

        if (_name.Length == 7 && _name == "BtnLeft")
        {
            ArrowMove("Left");
        }
        else if (_name.Length == 8 && _name == "BtnRight")
        {
            ArrowMove("Right");
        }
        else if (_name.Length == 9 && _name == "BtnReturn")
        {
            ReternToPlace();
        }
        else if (_name.Length == 8 && _name == "BtnClose")
        {
            AudioController.Play("UIボタン系");
            GimmicClose();
        }
        else if (_name.Length == 9 && _name == "BtnClose2")
        {
            AudioController.Play("UIボタン系");
            GimmicItemClose();
        }
        else if (_name.Length == 10 && _name == "WordsClose")
        {
            AudioController.Play("UIボタン系");
            // Ending the conversation early hands the screen back to BtnSetter so the navigation
            // buttons reappear.
            serifManager.DisableSerif();
            BtnSetter();

        }
        else if (_name == "WordsAdbance")
        {
        }

        else if (_name == "MenuClose")
        {
            MenuDisp(false);
        }
        else if (_name.Length == 12 && _name == "BtnMenuClose")
        {
            AudioController.Play("item_off");
            MenuDisp(false);
        }
    }

    //移動矢印行動
    public void ArrowMove(string _vectol)
    {
        // Takes the room from Session, steps it by one in the given direction and lets
        // ControlStateNo remap it. It then stores the room back, swaps the BG objects and
        // refreshes the location name and buttons. A direction other than "Left" or "Right" leaves
        // stateNo as it was.
        AudioController.Play("移動");

        int preStageNo = Session.GetInt("部屋番号");

        switch (_vectol)
        {
            case "Right":
                stateNo = preStageNo + 1;
                ControlStateNo(_vectol);
                BtnSetter();
                break;

            case "Left":
                stateNo = preStageNo - 1;
                ControlStateNo(_vectol);
                BtnSetter();
                break;
        }

        // Session must be written before StageMove, because stageState, the destination index, is
        // read back from it.
        Session.SetInt("部屋番号", stateNo);
        stageState = Session.GetInt("部屋番号");

        StageMove(preStageNo);
        uiManager.SetLocationName();

        BtnSetter();
    }


    /// <summary>
    /// Remaps the stepped room number; values not listed pass through unchanged. Traced through
    /// both branches, rooms 1, 2, 5 and 6 form a ring. Going right: 1→2, then 2+1=3 becomes 5, 5→6,
    /// and 6+1=7 becomes 1. Going left: 1-1=0 becomes 6, 6→5, 5-1=4 becomes 2, and 2→1.
    /// </summary>
    private void ControlStateNo(string _vectol)
    {

        if (_vectol == "Left")
        {
            if (stateNo == 0)
            {
                stateNo = 6/*部屋数*/;
            }
            else if (stateNo == 4)
            {
                stateNo = 2;
            }
            else if (stateNo == 2)
            {
                stateNo = 4;
            }
            else if (stateNo == 6)
            {
                stateNo = 8;
            }
            else if (stateNo == 8)
            {
                stateNo = 10;
            }

        }
        else if (_vectol == "Right")
        {
            if (stateNo == 3)
            {
                stateNo = 5;
            }
            else if (stateNo == 7)
            {
                stateNo = 1;
            }
            else if (stateNo == 5)
            {
                stateNo = 3;
            }
            else if (stateNo == 9)
            {
                stateNo = 7;
            }
            else if (stateNo == 11)
            {
                stateNo = 9;
            }
        }
    }

    //指定した部屋に移動
    public void OptionalRroomToMove(int _preRoomNo, int _stateNo, SoundSwitch _switch = SoundSwitch.ON)
    {
        // Rooms 7 and 2 get their own sound instead of the normal move sound; SoundSwitch.OFF
        // plays neither.
        if (_switch == SoundSwitch.ON)
        {
            if (_stateNo == 7 || _stateNo == 2)
            {
                AudioController.Play("姫の部屋に行く時の音");
            }

            else
            {
                AudioController.Play("移動");
            }
        }

        // _preRoomNo must be the room now at the center, because StageMove moves that BG out to
        // the destination's old spot.
        prevStageState = _preRoomNo;       //今のステージを保存
        stateNo = _stateNo;
        Session.SetInt("部屋番号", stateNo);            //現在の移動しているステージの部屋数を保存
        stageState = Session.GetInt("部屋番号");        //ステージ変化の保存

        StageMove(prevStageState);          //ステージの移動　今いるステージを渡す
        uiManager.SetLocationName();
        BtnSetter();
    }
    /// <summary>
    /// Each GoTo helper passes stateNo as the room being left, so stateNo must match the centered
    /// room when the tap arrives; this one goes to room 0.
    /// </summary>
    private void GoToProson()
    {
        OptionalRroomToMove(stateNo, 0, SoundSwitch.ON);
    }
    private void GoToCave()
    {
        OptionalRroomToMove(stateNo, 3, SoundSwitch.ON);
    }
    /// <summary>
    /// The sound switch defaults to ON, so room 7 still plays the special sound in
    /// OptionalRroomToMove.
    /// </summary>
    private void GoToPrincessRoom()
    { 
        OptionalRroomToMove(stateNo, 7);
    }
    private void GoToAjit()
    {
        OptionalRroomToMove(stateNo, 9);
    }

    /// <summary>
    /// On stages 9 and 20 the return button reopens a fixed gimmick zoom instead of moving.
    /// Otherwise rooms 0, 3 and 9 lead back to room 1, room 7 leads to room 2, and any other room
    /// does not move. The return button is then hidden, and the arrows come back unless a zoom is
    /// open.
    /// </summary>
    private void ReternToPlace()
    {

        //ステージ9はステージ部屋番号を指定しているわけではないため、こっちで分岐
        if (nowStage == 9)
        {
            GimmicAction("UpMouth", SoundSwitch.ON);
            return;
        }

        if (nowStage == 20)
        {
            GimmicAction("UpAjitMouth", SoundSwitch.ON);
            return;
        }

        if (stateNo == 0 || stateNo == 3)
        {
            OptionalRroomToMove(stateNo, 1, SoundSwitch.ON);
        }
        else if (stateNo == 7)
        {
            OptionalRroomToMove(stateNo, 2, SoundSwitch.ON);
        }
        else if (stateNo == 9)
        {
            OptionalRroomToMove(stateNo, 1, SoundSwitch.ON);
        }

        DisableReturnBtn();
    }


    /// <summary>
    /// Hides every btn entry and the conversation close button. Callers open a zoom or the menu
    /// right after, and BtnSetter later decides what comes back.
    /// </summary>
    public void DisableBtns()
    {
        for (int i = 0; i < btn.Length; i++)
        {
            if (btn[i].gameObject.activeSelf)
            {
                btn[i].SetActive(false);
            }
        }
        if (wordsClose.ActiveSelf())
        {
            wordsClose.SetActive(false);
        }
    }

    /// <summary>
    /// Hides only the two arrows without checking state; this is used when an item zoom closes over
    /// a gimmick zoom that is still open.
    /// </summary>
    public void HideArrowBtns()
    {
        for (int i = 0; i < 2; i++)     //ボタンの数
        {
            btn[i].gameObject.SetActive(false);
        }
    }


    //ボタンの出現条件
    public void BtnSetter()
    {
        // Room 0 always takes the return path, which hides the arrows even during a zoom. In other
        // rooms, buttons change only when neither a gimmick nor an item zoom is open.
        if(stateNo == 0)  //入口の扉前（牢獄側）
        {
           
            EnableReturnBtn();
        }
        else if (!gimmicUpFlg && !gimmicItemUpFlg)
        {
            EnableMoveArrowBtn();
        }
        
    }

    //矢印出す条件
    private void EnableMoveArrowBtn()
    {
        // Shows both arrows and hides return, then brings return back for rooms 3, 7 and 9, which
        // show arrows and return together.
        if (stateNo == 0) { return; }

        if (!btn[0].gameObject.activeSelf)          //左矢印ボタン
        {
            btn[0].SetActive(true);
        }

        if (!btn[1].gameObject.activeSelf)         //右矢印ボタン
        {
            btn[1].SetActive(true);
        }

        if (btn[3].ActiveSelf())        //Returnが残っているとき
        {
            btn[3].SetActive(false);    //非表示にする
        }

        if (stateNo == 3 || stateNo == 7 || stateNo == 9)
        {
            EnableReturnBtn();
        }
    }

    //Retuenボタンを出す条件
    private void EnableReturnBtn()
    {
        // Stage 1 never shows a return button, so its rooms keep whatever arrows were already
        // visible.
        if (nowStage == 1) { return; }

        // Net result: room 0 shows return alone. The arrows are hidden here, and only
        // EnableArrowAndReturnBtn brings them back, for rooms 3, 7 and 9.
        if (stateNo == 0 || stateNo == 3 || stateNo == 7 || stateNo == 9)//牢獄部屋番号・洞窟番号・王子の姫前,・森
        {
            if (!btn[3].ActiveSelf() && !gimmicUpFlg && !gimmicItemUpFlg)        //Returnが無いとき
            {
                btn[3].SetActive(true);     //returnボタンを出す
            }

            //移動ボタン（左右）の2つをfalseにする
            for (int i = 0; i < 2; i++)     //ボタンの数
            {
                if (btn[i].gameObject.activeSelf)
                {
                    btn[i].SetActive(false);
                }
            }
            EnableArrowAndReturnBtn();
        }
    }

    //左右ボタン（バック矢印ボタン以外）が出た後にreturnが追加で出るパターン
    private void EnableArrowAndReturnBtn()
    {
        //洞窟番号・王子の姫前・森
        if (stateNo == 3 || stateNo == 7 || stateNo == 9)
        {
            if (!btn[3].ActiveSelf() && !gimmicUpFlg && !gimmicItemUpFlg)       //Returnが無いとき
            {
                btn[3].SetActive(true);     //returnボタンを出す
            }

            if (!btn[0].gameObject.activeSelf)      //左矢印ボタン
            {
                btn[0].SetActive(true);
            }

            if (!btn[1].gameObject.activeSelf)     //右矢印ボタン
            {
                btn[1].SetActive(true);
            }
        }
    }

    //Returnを表示しているほかボタンを出さない条件
    private void DisableReturnBtn()
    {
        // Hides return and, unless a zoom is open, shows the arrows for the room just reached.
        if (btn[3].ActiveSelf())
        {
            btn[3].SetActive(false);      //returnボタンをfalseにする
        }

        if (gimmicUpFlg || gimmicItemUpFlg) { return; }

        EnableMoveArrowBtn();
    }

    //移動のための関数
    private void StageMove(int _prevstage)
    {
        //移動前のステージと移動後のステージを入れ替える
        //Vector3の変数に一時的に中央ステージ座標を保存
        stageSet[_prevstage].transform.localPosition = stageSet[stageState].transform.localPosition;/*標準ステージと現在位置を入れ替える*/
        // Together with the line above, this swaps rooms. Leaving room 1 for room 2, BG1 takes
        // BG2's old spot and BG2 moves to the center position. Both indices must name filled
        // stageSet entries.
        stageSet[stageState].transform.localPosition = tempCenterPos;
    }



    /// <summary>
    /// Opens a gimmick zoom with the full setup: sound, zoom banner, the Gimmic parent made active,
    /// any open gimmick or item zoom closed, the name pushed on the history and its lines loaded.
    /// The child whose name equals _gimmicName moves to stagePos[0] plus (320, 480), keeping its z.
    /// With no match the flag is still set, but nothing moves.
    /// </summary>
    public void GimmicAction(string _gimmicName, SoundSwitch _switch = SoundSwitch.ON)
    {
        if (_switch == SoundSwitch.ON)
        {
            AudioController.Play("アイテムゲット");
        }
        
        // 下段Upバナー表示用
        AdManager.Instance.BannerHide("下段バナー");
        AdManager.Instance.BannerShow("下段Up中バナー");
        //プレハブギミック数枚有効化状態にする
        if (!gimmic.activeSelf)
        {
            gimmic.SetActive(true);
        }

        if (gimmicUpName != string.Empty)
        {
            // Closing an open zoom first puts its child back and clears the flag. Its BtnSetter
            // call may show the arrows again, which DisableBtns below hides.
            GimmicClose2();
        }

        if (gimmicItemUpName != string.Empty)
        {
            GimmicItemClose();
        }

        //ギミックアップ
        gimmicUpFlg = true;

        gameManager.GimmicUpSerifs("Gimmic_" + _gimmicName);
        RegisterGimmicUp(_gimmicName);

        //ギミック拡大中にしたタイミングでbtnを押せないようにする
        DisableBtns();

        //会話閉じるボタン
        if (!serifManager.p_isConverSation)
        {
            // The close button appears only when no conversation is running.
            btn[(int)BtnName.Close].SetActive(true);     //UISpriteを返すボタンをtrue  
        }


        //配列の子要素分 アクティブかどうか探して　あば
        for (int i = 0; i < gimmicChild.Length; i++)
        {
            if (_gimmicName == gimmicChild[i].name)
            {

                gimmicUpName = _gimmicName;                  //ギミック拡大名入力　該当なし→0
                gimmicNowChoice = gimmicChild[i];               //現在のロード画面で押されたギミックを保存

                //現在アクティブなギミックを表示（有効化）する）
                gimmicChild[i].transform.position = new Vector3(
                    stagePos[0].x + 320,
                    stagePos[0].y + 480,
                    gimmicChild[i].transform.position.z);                 //選択状態になる
                break;

            }
        }

        serifManager.ShowTextWindow();
    }

    //リストで管理
    private void RegisterGimmicUp(string _name)
    {
        // Pre-increments, so the first zoom goes in slot 1. Example: zooming A then B stores A in
        // slot 1 and B in slot 2 with a count of 2. A fifth nested zoom overwrites slot 4 instead
        // of growing the stack.
        gimmicUpCount++;
        if (gimmicUpCount >= 5) { gimmicUpCount = 4; }
        registerGimmicUpName[gimmicUpCount] = _name;
    }

    //ギミック戻るボタン
    public void GimmicClose(bool _sound=false)
    {
        // 下段Upバナー非表示用
        AdManager.Instance.BannerShow("下段バナー");
        // The banners are swapped back before the flag check, so this runs even when nothing is
        // zoomed.
        AdManager.Instance.BannerHide("下段Up中バナー");

        if (!gimmicUpFlg) { return; }
        btn[(int)BtnName.Close].SetActive(false);        //UISpriteを返すボタンをfalse  

        // Pops the history, and if an earlier name remains, that zoom reopens. With A in slot 1
        // and B in slot 2, closing B drops the count to 1 and reopens A; closing again reaches 0
        // and closes fully.
        gimmicUpCount--;
        

        //小 → 次も小
        if (gimmicUpCount >= 1 && registerGimmicUpName[gimmicUpCount] != string.Empty)
        {
            GimmicAction2(registerGimmicUpName[gimmicUpCount]);
            ReturnGimmicActionName(registerGimmicUpName[gimmicUpCount]);
        }
        else
        {
            // Full close: the flag is cleared before BtnSetter so the arrows can return, then the
            // zoom lines are dropped and the child is put back.
            gimmicUpFlg = false;    //最大状態を解除
            BtnSetter();

            
            serifManager.DisableUpSerif();

            //現在アクティブなギミックを非表示にする
            for (int i = 0; i < gimmicChild.Length; i++)
            {
                if (gimmicNowChoice.name == gimmicChild[i].name)
                {
                    gimmicUpName = string.Empty;      //現在拡大されているギミック名を破棄
                    gimmicNowChoice = null;
                    gimmicChild[i].transform.position = gimmicChildPos[i];     //元の位置に戻す
                    break;
                }
            }
            
        }
    }

    /// <summary>
    /// Reloads the lines for a zoom reopened from the history.
    /// </summary>
    private void ReturnGimmicActionName(string _name)
    {
        gameManager.GimmicUpSerifs("Gimmic_" + _name);
    }
    
    /// <summary>
    /// Reopens a zoom from the history with the same closing, button and placement steps as
    /// GimmicAction. It skips the sound, banner change, history push and text window call, so the
    /// history count stays as GimmicClose left it.
    /// </summary>
    public void GimmicAction2(string _gimmicName)
    {
        print("GimmicAction ======== " + _gimmicName);
          
        if (gimmicUpName != string.Empty)
        {
            GimmicClose2();
        }

        if (gimmicItemUpName != string.Empty)
        {
            GimmicItemClose();
        }

        //ギミックアップ
        gimmicUpFlg = true;

        //ギミック拡大中にしたタイミングでbtnを押せないようにする
        DisableBtns();

        //会話閉じるボタン
        if (!serifManager.p_isConverSation)
        {
            btn[(int)BtnName.Close].SetActive(true);     //UISpriteを返すボタンをtrue  
        }


        //配列の子要素分 アクティブかどうか探して　あば
        for (int i = 0; i < gimmicChild.Length; i++)
        {
            if (_gimmicName == gimmicChild[i].name)
            {

                gimmicUpName = _gimmicName;                  //ギミック拡大名入力　該当なし→0
                gimmicNowChoice = gimmicChild[i];               //現在のロード画面で押されたギミックを保存

                //現在アクティブなギミックを表示（有効化）する）
                gimmicChild[i].transform.position = new Vector3(
                    stagePos[0].x + 320,
                    stagePos[0].y + 480,
                    gimmicChild[i].transform.position.z);                 //選択状態になる
                break;

            }
        }
    }
    
    /// <summary>
    /// Puts the current zoomed child back and clears the flag without touching the history or
    /// banners, so a new zoom can replace it.
    /// </summary>
    public void GimmicClose2()
    {
        if (!gimmicUpFlg) { return; }
        btn[(int)BtnName.Close].SetActive(false);        //UISpriteを返すボタンをfalse  

        gimmicUpFlg = false;    //最大状態を解除

        BtnSetter();

        //現在アクティブなギミックを非表示にする
        for (int i = 0; i < gimmicChild.Length; i++)
        {
            if (gimmicNowChoice.name == gimmicChild[i].name)
            {
                gimmicUpName = string.Empty;      //現在拡大されているギミック名を破棄
                gimmicNowChoice = null;
                gimmicChild[i].transform.position = gimmicChildPos[i];     //元の位置に戻す
                return;
            }
        }
    }


    /// <summary>
    /// Collapses name variants to one child name. Replacing the whole string returns the target, so
    /// "up_fan_02" becomes "up_fan" and anything containing "up_apple_0" becomes "up_apple_01".
    /// Checks run in order and the first match wins.
    /// </summary>
    private string ReName(string _name)
    {
        if (_name.Contains("up_fan"))
        {
            return _name.Replace(_name, "up_fan");
        }

        //こっからItemアップへの対応
        if (_name.Contains("up_st_13_cashion"))
        {
            return _name.Replace(_name, "up_st_13_cashion");
        }

        if (_name.Contains("up_apple_0"))
        {
            return _name.Replace(_name, "up_apple_01");
        }

        return _name;
    }

    /// <summary>
    /// Opens an item zoom over whatever is shown. The name is normalized, any open item zoom is
    /// closed, the child named "Item_" plus the name moves to the zoom spot, and item lines are
    /// loaded with input disabled. Example: "st22_dolly_itembox" looks for "Item_st22_box".
    /// </summary>
    public void GimmicItemAction(string _gimmicItemName, SoundSwitch _switch = SoundSwitch.ON)
    {
        string _itemName = ReName(_gimmicItemName);

        // 下段Upバナー表示用
        AdManager.Instance.BannerHide("下段バナー");
        AdManager.Instance.BannerShow("下段Up中バナー");
        //プレハブギミック数枚有効化状態にする
        if (_switch==SoundSwitch.ON)
        {
            
            AudioController.Play("アイテムゲット");
        }
        
        //Up中のItem変更だったら閉じて他を開けるように変更を加える
        if (gimmicItemUpName != string.Empty)
        {
            GimmicItemClose();
        }

        if (_itemName == "st22_dolly_itembox")
        {
            _itemName = "st22_box";
        }

        //ギミック拡大中にしたタイミングでbtnを押せないようにする
        DisableBtns();

        //会話閉じるボタン
        btn[(int)BtnName.ItemClose].SetActive(true);     //UISpriteを返すボタンをtrue  

        gimmicItemUpFlg = true;
        //配列の子要素分 アクティブかどうか探して　あば
        for (int i = 0; i < gimmicItemChild.Length; i++)
        {
            //"Item_" + ギミック名
            if ("Item_" + _itemName == gimmicItemChild[i].name)
            {

                gimmicItemUpName = _itemName;                  //ギミック拡大名入力　該当なし→0
                gimmicItemNowChoice = gimmicItemChild[i];               //現在のロード画面で押されたギミックを保存

                //現在アクティブなギミックを表示（有効化）する）
                gimmicItemChild[i].transform.position = new Vector3(
                    stagePos[0].x + 320,
                    stagePos[0].y + 480,
                    gimmicItemChild[i].transform.position.z);                 //選択状態になる

                break;

            }
        }


        gameManager.ItemUpSerifs(_itemName);
        serifManager.ShowTextWindow();
        uiManager.DisableInput();

        // An open gimmick zoom is hidden by deactivating its parent while its flag stays set, so
        // GimmicItemClose knows to restore it.
        if (gimmicUpFlg)
        {
            HideGimmicUp();
        }
    }

    private void HideGimmicUp()
    {
        gimmic.SetActive(false);
    }
    private void HideGimmicUpItem()
    {
        gimmicItem.SetActive(false);
    }

    //配置バナーアドに対応しての変更
    public void GimmicItemClose()
    {
        // 下段Upバナー非表示用
        AdManager.Instance.BannerShow("下段バナー");
        AdManager.Instance.BannerHide("下段Up中バナー");
        // The banners are reset before this check, so they change even when no item zoom is open.
        // When one is open, the item manager, lines, collider and close button are reset first.
        if (gimmicItemUpName == string.Empty) { return; }

        itemManager.BtnClose2Push(gimmicItemUpName);
        serifManager.DisableUpSerif();
        gimmicItemUpFlg = false;

        if (wordsCollider.GetComponent<Collider>().enabled)
        {
            wordsCollider.GetComponent<Collider>().enabled = false;
        }
        

        btn[(int)BtnName.ItemClose].SetActive(false);        //UISpriteを返すボタンをfalse  

        // With gimmicItemUpFlg cleared, BtnSetter may show the arrows; if a gimmick zoom is
        // underneath, they are hidden again below.
        BtnSetter();

        //現在アクティブなギミックを非表示にする
        for (int i = 0; i < gimmicItemChild.Length; i++)
        {
            if (gimmicItemNowChoice.name == gimmicItemChild[i].name)
            {
                gimmicItemUpName = string.Empty;      //現在拡大されているギミック名を破棄
                gimmicItemNowChoice = null;

                gimmicItemChild[i].transform.position = gimmicItemChildPos[i];     //元の位置に戻す
                break;
            }
        }

        // Returning to a gimmick zoom left underneath: its parent, close button and words object
        // come back, and the lines of the top history entry registerGimmicUpName[gimmicUpCount]
        // are reloaded.
        if (gimmicUpFlg)
        {
            ShowGimmicUp();
            HideArrowBtns();

            if (gimmicUpFlg)
            {
                gameManager.GimmicUpSerifs("Gimmic_" + registerGimmicUpName[gimmicUpCount]);
            }
        }

    }
    private void ShowGimmicUp()
    {
        gimmic.SetActive(true);


        //会話閉じるボタン
        if (!btn[(int)BtnName.Close].gameObject.activeSelf)
        {
            btn[(int)BtnName.Close].SetActive(true);     //UISpriteを返すボタンをtrue  
        }

        if (!serifManager.words.activeSelf)
        {
            serifManager.words.SetActive(true);
        }
    }

    private void ShowGimmicUpItem()
    {
        gimmicItem.SetActive(true);
    }

    //============================================



    //メニュー関係

    //MEMO:外部から呼ぶかも
    public void CloseMenu()
    {
        MenuDisp(false);    //メニュー非表示
    }

    /// <summary>
    /// Mirrors whether the menu is open; only MenuDisp sets it.
    /// </summary>
    public bool isEnableMenu { get; private set; }

    /// <summary>
    /// Shows an interstitial with a probability of adShowRate percent. Random.Range(0, 100) gives
    /// an integer from 0 to 99, so with a rate of 30 the rolls 0 to 29 show the ad, and a rate of
    /// 100 or more always shows it.
    /// </summary>
    private void ShowInterstitialAd()
    {
        if (AdManager.Instance == null)
        {
            return;
        }

        if (adShowRate == 0)
        {
            return;
        }

        var rand = UnityEngine.Random.Range(0, 100);

        if (rand < adShowRate)
        {
            AdManager.Instance.InterstitialShow();
        }
    }
    
    /// <summary>
    /// Opens or closes the menu, its blocking collider and the ads that go with it. Opening hides
    /// the buttons and the text window; closing restores the text window and then picks buttons by
    /// state.
    /// </summary>
    private void MenuDisp(bool _disp)
    {
        //メニューオブジェクト表示制御
        menuCollider.GetComponent<Collider>().enabled = _disp;
        menu.SetActive(_disp);

        AudioController.Play("UIボタン系");

        if (_disp)
        {
            //メニューを開く
            isEnableMenu = _disp;

            if (AdManager.IsAd)
            {
                AdManager.Instance.RectangleShow();
                AdManager.Instance.NendRectHide();

                // バナー非表示
                AdManager.Instance.BannerHide("下段バナー");
                AdManager.Instance.BannerHide("下段Up中バナー");
                AdManager.Instance.BannerHide("上段バナー");
            }

            //ボタン押下処理不可にする
            DisableBtns();
            serifManager.HideTextWindow();
        }
        else
        {
            //メニューを閉じる
            isEnableMenu = _disp;

            if (AdManager.IsAd)
            {
                AdManager.Instance.RectangleHide();
                AdManager.Instance.NendRectShow();

                // バナー表示
                AdManager.Instance.BannerShow("下段バナー");
                AdManager.Instance.BannerShow("上段バナー");

                //クロス広告表示
                ShowInterstitialAd();
            }
            serifManager.ShowTextWindow();


            // 条件追加
            if (serifManager.isActiveTextWindow && !wordsAdbance.ActiveSelf())
            {
                wordsClose.SetActive(true);     //会話強制終了ボタン表示
            }

            // During a gimmick zoom the close button returns only if no text is showing. An early
            // return here also skips the item and navigation steps below.
            if (gimmicUpFlg)
            {
                if (serifManager.p_isConverSation || serifManager.isActiveTextWindow) { return; }
                btn[(int)BtnName.Close].SetActive(true);
            }
            if (gimmicItemUpFlg)
            {
                if (serifManager.p_isConverSation || serifManager.isActiveTextWindow) { return; }

                if (!btn[(int)BtnName.ItemClose].ActiveSelf())
                {
                    btn[(int)BtnName.ItemClose].SetActive(true);
                }
            }

            else
            {
                // Reached only when no item zoom is open; the arrows and return come back through
                // BtnSetter only when no text and no zoom are active.
                if (serifManager.p_isConverSation || serifManager.isActiveTextWindow || gimmicUpFlg || gimmicItemUpFlg)
                {
                    return;
                }
                BtnSetter();
            }
        }
    }
    
    /// <summary>
    /// Static coroutine, run with StartCoroutine. It darkens the sprite to half grey and disables
    /// its 3D and 2D colliders for _time seconds. It then enables them and sets the color to white,
    /// not to whatever colors or states they had before.
    /// </summary>
    public static IEnumerator OneTimeColliderOff(UISprite _sprite, float _time)
    {
        //コライダーをオフにして再び有効化させる処理
        _sprite.color = new Color(0.5f/*R*/, 0.5f/*G*/, 0.5f);//*クリックしたときの色　*0.5 clickで白くなって見えるので
        if (_sprite.GetComponent<Collider>() != null)
        {
            _sprite.GetComponent<Collider>().enabled = false;           //3D UI用に対応
        }

        if (_sprite.GetComponent<Collider2D>() != null)
        {
            _sprite.GetComponent<Collider2D>().enabled = false;           //2D UI用に対応
        }

        yield return new WaitForSeconds(_time);     //待つ

        if (_sprite.GetComponent<Collider>() != null)
        {
            _sprite.GetComponent<Collider>().enabled = true;
        }

        if (_sprite.GetComponent<Collider2D>() != null)
        {
            _sprite.GetComponent<Collider2D>().enabled = true;
        }
        _sprite.color = new Color(1f, 1f, 1f);
    }


    //広告のエリアかそうでないかコライダ
    public void EnableDefence()
    {
        // Turns on both blocking colliders; DisableDefece turns them off again.
        defenceCollier.GetComponent<Collider>().enabled = true;         //背景コライダー
        uIDefenceCollider.GetComponent<Collider2D>().enabled = true;        //崖コライダー
    }

    public void DisableDefece()
    {
        defenceCollier.GetComponent<Collider>().enabled = false;         //背景バリヤー
        uIDefenceCollider.GetComponent<Collider2D>().enabled = false;    //崖バリヤー
    }

    /// <summary>
    /// Coroutine that keeps both blocking colliders on for _time seconds.
    /// </summary>
    public IEnumerator ProtectControlTime(float _time)
    {
        EnableDefence();
        yield return new WaitForSeconds(_time);
        DisableDefece();
    }



    //============================================================
    //ボタン関係
    //============================================================
    //ボタン一括操作
    public void InVaildBtns()
    {
        // Only buttons active at the time of the call get Invaild, so one activated later is not
        // affected; VaildBtns likewise touches only those active when it runs.
        for (int i = 0; i < btn.Length; i++)
        {
            if (btn[i].ActiveSelf())
            {
                btn[i].Invaild();
            }
        }

        if (wordsClose.ActiveSelf())
        {
            wordsClose.Invaild();
        }

        if (wordsAdbance.ActiveSelf())
        {
            wordsAdbance.Invaild();
        }
    }

    public void VaildBtns()
    {
        for (int i = 0; i < btn.Length; i++)
        {
            if (btn[i].ActiveSelf())
            {
                btn[i].Vaild();
            }
        }

        if (wordsClose.ActiveSelf())
        {
            wordsClose.Vaild();
        }

        if (wordsAdbance.ActiveSelf())
        {
            wordsAdbance.Vaild();
        }
    }

    /// <summary>
    /// Also covers the item box and the menu button; VailUIBtns undoes the same three steps.
    /// </summary>
    public void InVailUIBtns()
    {
        InVaildBtns();
        itemManager.EnableItemBoxProtect();
        btnMenu.Invaild();
    }

    public void VailUIBtns()
    {
        VaildBtns();
        itemManager.DisableItemBoxProtect();
        btnMenu.Vaild();
    }
    //============================================================
}
