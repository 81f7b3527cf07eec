/*
 * Runs the dialogue window: it shows and hides the words object, sets the label text, and picks
 * name plate and portrait sprites from a CharaName value. EnableSerif and DisableSerif handle a
 * conversation, locking ItemManager's item boxes and hiding BtnManager's menu, then restoring the
 * close buttons or the Item and File buttons. EnableUpSerif and DisableUpSerif handle a lighter
 * text window tracked by isActiveTextWindow, and ItemMaxSerif briefly swaps in a full-inventory
 * line before restoring the previous one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SerifManager : Singleton<SerifManager> 
{
    //初期化・外部登録
    private BtnManager btnManager;
    private ItemManager itemManager;
    [SerializeField]
    private GameData gameData;
    public GameData p_gameData
    {
        get { return gameData; }
    }

    //セリフ用ウィンドウ関係
    public GameObject words;
    public UISprite namePlate;
    public UILabel wordsText;
    public UISprite character;

    //会話文
    [NonSerialized]
    public GameTextData.CharaName nowChara;
    public bool isActiveTextWindow = false;
    private GameTextData.SerifData serif;
    private bool isConverSation;

    public bool p_isConverSation
    {
        get { return isConverSation; }
    }

    public enum FaceType
    {
        nomal = 1,
        trouble = 2,
    }

    void Awake()
    {
        // Only the extra component is destroyed; its GameObject stays in place.
        if (this != Singleton<SerifManager>.Instance)
        {
            Destroy(this);
            return;
        }
    }
    void Start()
    {
        btnManager = Singleton<BtnManager>.Instance;
        itemManager = Singleton<ItemManager>.Instance;
        words.SetActive(false);
    }

    //テキスト登録
    public void SetText(string _text)
    {
        wordsText.text = _text;
    }

    public void EnableSerif(string _numberPeople = "solo", GameTextData.CharaName _namePlate = GameTextData.CharaName.Aladdin)
    {
        //会話セリフ稼働中
        isConverSation = true;
        //アイテム使用保護
        itemManager.EnableItemBoxProtect();

        words.SetActive(true);
        //独り言
        if (_numberPeople == "solo")
        {
            // With solo, the default Aladdin plate is always shown and _namePlate is ignored; with
            // pear, _namePlate is used. Any other value only logs, but the window is still shown
            // and the item boxes stay locked.
            SetNamePlate();
        }
        //会話      
        else if (_numberPeople == "pear")
        {
            SetNamePlate(_namePlate);
        }
        else
        {
            Debug.Log("独り言か、会話か正常に設定できてないよ(スペルミス等確認)");
        }

        //メニュー削除
        btnManager.DisableBtns();

    }

	  //名前プレートを表示
    public void ShowNamePlate()
    {
        if (!namePlate.gameObject.activeSelf)
        {
            namePlate.SetActive(true);
        }
    }		
		//名前プレートを非表示
	  public void HideNamePlate()
	  {
        if (namePlate.ActiveSelf())
        {
            namePlate.SetActive(false);
        }
    }

    //立ち絵を変更
    public void SetCharacter(GameTextData.CharaName _name = GameTextData.CharaName.Aladdin)
    {
        nowChara = _name;

        // Sprite names are built from the enum's integer value, so a value of 2 selects
        // serif_chara_2 and, through SetNamePlate, serif_names_2.
        int charaNo = (int)_name;
        character.spriteName = "serif_chara_" + charaNo;
        //名前名も変更しておく
        SetNamePlate(_name);
    }
    //名前プレートを変更
    public void SetNamePlate(GameTextData.CharaName _name = GameTextData.CharaName.Aladdin)
    {
        ShowNamePlate();

        int palteNo = (int)_name;
        namePlate.spriteName = "serif_names_" + palteNo;
    }

    //立ち絵を引数に合わせて変更
    public void SetAladdin() { SetCharacter(GameTextData.CharaName.Aladdin); }
    public void SetJasmine() { SetCharacter(GameTextData.CharaName.Jasmine); }
    public void SetGini() { SetCharacter(GameTextData.CharaName.Gini); }
    public void SetJaffer() { SetCharacter(GameTextData.CharaName.Jaffer); }
    public void SetThiefA() { SetCharacter(GameTextData.CharaName.ThiefA); }
    public void SetThiefB() { SetCharacter(GameTextData.CharaName.ThiefB); }
    public void SetUnknown() { SetCharacter(GameTextData.CharaName.Unknown); }

    //アイテム所持数オーバー時のセリフ切り替え
    public IEnumerator ItemMaxSerif()
    {
        // Text and speaker are saved first so they can be put back after 0.8 seconds, with
        // EnableDefence and DisableDefece bracketing the wait. Restoring through SetCharacter also
        // resets and shows the name plate for the saved speaker.
        string preText = wordsText.text;
        GameTextData.CharaName preChara = nowChara;

        btnManager.EnableDefence();
        SetText("これ以上は持てないわ");
        SetCharacter(GameTextData.CharaName.Aladdin);
        yield return new WaitForSeconds(0.8f);
        SetText(preText);
        SetCharacter(preChara);
        btnManager.DisableDefece();
    }




    //セリフ切り替え
    public void EnableUpSerif(string _text = "", GameTextData.CharaName _name = GameTextData.CharaName.Aladdin)
    {
        // The flag and buttons are set before the empty-text check, so a call with no text opens
        // the window but keeps the current text and speaker.
        isActiveTextWindow = true;
        if (!words.activeSelf)
        {
            words.SetActive(true);
        }

        //メニュー削除
        btnManager.DisableBtns();
        //featuresボタン表示
        btnManager.wordsClose.SetActive (true);
        //featuresコライダー有効
        btnManager.wordsCollider.VailCollider();

        if (_text == string.Empty)
        {
            return;
        }
        SetText(_text);
        SetNamePlate(_name);
        SetCharacter(_name);

    }

    //セリフ表示/非表示＆制御
    public void ShowTextWindow()
    {
        // The window reappears only when a gimmick, a conversation or the text window is active;
        // otherwise it stays hidden until one of these flags is set.
        if (btnManager.gimmicUpFlg
            || btnManager.gimmicItemUpFlg
            || isConverSation
            || isActiveTextWindow)
        {
            words.SetActive(true);
        }
    }
    public void HideTextWindow()
    {
        if (words.activeSelf)
        {
            words.SetActive(false);
        }
    }
    /// <summary>
    /// Swaps the close button for the advance button; DisabledAdbanceBtn does the reverse.
    /// </summary>
    public void EnabledAdbanceBtn()
    {
        btnManager.wordsClose.SetActive (false);
        btnManager.wordsAdbance.SetActive(true);
    }

    public void DisabledAdbanceBtn()
    {
        btnManager.wordsClose.SetActive(true);
        btnManager.wordsAdbance.SetActive(false);
    }

    public void DisableSerif()
    {
        // A conversation takes priority over the text window; only when isConverSation is false
        // does the call fall through to DisableUpSerif.
        if(isConverSation)
        {
            isConverSation = false;
        
            words.SetActive(false);
            btnManager.wordsClose.SetActive(false);

            //アイテム使用解除
            itemManager.DisableItemBoxProtect();

            //2種類のアイテムボタン表示中、押していたほうのボタンを表示
            if (!btnManager.btn[(int)BtnManager.BtnName.ItemClose].ActiveSelf()
                && btnManager.gimmicItemUpFlg)
            {
                // The first match wins: an open item gimmick gets its ItemClose button back,
                // otherwise an open gimmick gets Close, otherwise the menu buttons return, and
                // each return skips the later checks.
                btnManager.btn[(int)BtnManager.BtnName.ItemClose].SetActive(true);
                return;
            }

            if (!btnManager.btn[(int)BtnManager.BtnName.Close].ActiveSelf()
                && btnManager.gimmicUpFlg)
            {
                btnManager.btn[(int)BtnManager.BtnName.Close].SetActive(true);
                return;
            }

            // On stage 1 neither the Item nor the File button is shown again.
            if (btnManager.nowStage == 1)
            {
                return;
            }

            //ボタンを表示する
            if (!btnManager.btn[(int)BtnManager.BtnName.Item].ActiveSelf())
            {
                btnManager.btn[(int)BtnManager.BtnName.Item].SetActive(true);
            }
            if (!btnManager.btn[(int)BtnManager.BtnName.File].ActiveSelf())
            {
                btnManager.btn[(int)BtnManager.BtnName.File].SetActive(true);
            }
        }
        else if (isActiveTextWindow)
        {
            DisableUpSerif();
        }
    }

    public void DisableUpSerif()
    {
        // Nothing happens when the window is already hidden, so after HideTextWindow the
        // isActiveTextWindow flag stays true and InVailCollider is not called.
        if (words.activeSelf)
        {
            words.SetActive(false);
            isActiveTextWindow = false;

            //featuresコライダー無効
            btnManager.wordsCollider.InVailCollider();

            if (!btnManager.btn[(int)BtnManager.BtnName.ItemClose].ActiveSelf()
                && btnManager.gimmicItemUpFlg)
            {
                btnManager.btn[(int)BtnManager.BtnName.ItemClose].SetActive(true);
            }
            else if (!btnManager.btn[(int)BtnManager.BtnName.Close].ActiveSelf()
                     && btnManager.gimmicUpFlg)
            {
                btnManager.btn[(int)BtnManager.BtnName.Close].SetActive(true);
            }
        }
    }
}
