/*
 * Keeps a four-slot item bar: each slot pairs a name in spriteName, where an empty string means
 * free, with an item sprite and a box sprite found by scene name in Start. ItemGet and the
 * ItemGetAction overloads fill a free slot from a scene object named Item plus a number, and
 * UseItemViewDisable empties slots by name. Taps go through UseItem, a per-slot cycle kept in
 * itemPush, itemUpPush and preTapItemBox that asks BtnManager to open or close the item's gimmick,
 * while isHaveItem, GetUsingItemName and UseItemCheck let other code query the bar.
 */
using System;
using UnityEngine;

public class ItemManager : Singleton<ItemManager>
{
    //初期化と外部参照いじれないようにしておく
    //全アイテムの名称
    private string[] spriteName;
    public string[] p_spriteName
    {
        get { return spriteName; }
    }
    //最大保持数
    private int itemMax = 4;

    private BtnManager btnManager;
    private SerifManager serifManager;

    //使用中のアイテム表示用
    private GameObject[] useItemObj;
    /// <summary>
    /// UseItem and ItemGet treat a slot as occupied when its item sprite's Renderer is enabled; the
    /// name in spriteName is tracked alongside it.
    /// </summary>
    private tk2dSprite[] useItemSprite;
    private tk2dSprite[] useItemBoxSprite;

    //アイテム収納用
    private int itemEmpty = 0;
    //アイテム起動フラグ
    private bool[] itemPush;
    //▲ボタンフラグ
    private bool[] itemUpPush;

    //保存したアイテム
    private int preTapItemBox;

    //使用したアイテムの名前
    public string usedItemName;

    //初期化
    void Start()
    {
        btnManager = Singleton<BtnManager>.Instance;
        serifManager = Singleton<SerifManager>.Instance;

        //全アイテム総数設定
        spriteName = new string[itemMax];

        useItemObj = new GameObject[itemMax];
        useItemSprite = new tk2dSprite[itemMax];
        useItemBoxSprite = new tk2dSprite[itemMax];
        itemPush = new bool[itemMax];
        itemUpPush = new bool[itemMax];
        for (int i = 0; i < useItemObj.Length; i++)
        {
            // GameObject.Find returns null for a missing name, so the scene must hold UseItem1 to
            // UseItem4 and UseItemBox1 to UseItemBox4, each with a tk2dSprite component.
            useItemObj[i] = GameObject.Find("UseItem" + (i + 1));
            useItemBoxSprite[i] = GameObject.Find("UseItemBox" + (i + 1)).GetComponent<tk2dSprite>();
            useItemSprite[i] = useItemObj[i].GetComponent<tk2dSprite>();
            itemPush[i] = false;
            itemUpPush[i] = false;
            spriteName[i] = string.Empty;
        }
    }

    //閉じるボタンで処理
    public void BtnClose2Push(string _itemUpName)
    {
        //未使用なアイテムの▲ボタンに対して処理しない
        int _no = -1;
        // Only the first slot whose name matches is deselected, and with no match nothing changes.
        for (int i = 0; i < spriteName.Length; i++)
        {
            if (spriteName[i] == _itemUpName)
            {
                _no = i;
                break;
            }
        }
        if (_no < 0) { return; }

        //アイテム表示ボタンの画像差し替え
        useItemBoxSprite[_no].SetSprite("item_box_off");
        // Clearing both flags puts the slot back at the start of its tap cycle, so the next
        // UseItem on it selects it again rather than starting the gimmick.
        itemPush[_no] = false;
        itemUpPush[_no] = false;
    }

    //アイテムBoxを起動させる
    public void UseItem(int _no)
    {
        //アイテム画像が表示されている場合のみ
        if (useItemSprite[_no - 1].GetComponent<Renderer>().enabled)
        {
            //配列内のアイテムフラグが起動してない場合
            if (!itemPush[_no - 1])
            {
                //アイテム起動フラグの管理
                PushFlagOn(_no);
            }
            else //起動している場合は
            {
                //使用しているアイテムのみ起動させる
                PushedDecision(_no);
            }
        }
    }


    //アイテム起動フラグの管理
    private void PushFlagOn(int _no)
    {
        //前のアイテムボックスと違うアイテムボックスに起動フラグがたっていたら
        if (_no != preTapItemBox)
        {
            //アイテム起動フラグのリセット
            ResetPushFlag();
        }

        //！SE再生
        AudioController.Play("アイテムユーズ_オン");

        //アイテム表示ボタンの画像差し替え
        useItemBoxSprite[_no - 1].SetSprite("item_box_on");
        //起動フラグをON
        itemPush[_no - 1] = true;
        //保存したアイテムを更新
        preTapItemBox = _no;
    }


    //アイテム起動フラグのリセット
    private void ResetPushFlag()
    {
        //全フラグリセット
        for (int i = 0; i < itemPush.Length; i++)
        {
            // Selecting a slot other than preTapItemBox runs this first, so the previously
            // selected box turns off.
            itemPush[i] = false;
            itemUpPush[i] = false;
            useItemBoxSprite[i].SetSprite("item_box_off");
        }
    }


    //起動したアイテムに対して処理する
    private void PushedDecision(int _no)
    {
        //押されたボックスと起動したボックスが同じだった場合
        //＆▲ボタンが押されてない場合
        if (_no == preTapItemBox && !itemUpPush[_no - 1])
        {
            //アイテム使用処理開始
            btnManager.GimmicItemAction(spriteName[_no - 1], GameTextData.SoundSwitch.ON);
            //▲ボタンをONにしておく
            itemUpPush[_no - 1] = true;
        }
        //すでに▲ボタンがONだった時
        else if (_no == preTapItemBox && itemUpPush[_no - 1])
        {
            //アイテムボックスの表示を通常に戻して
            useItemBoxSprite[_no - 1].SetSprite("item_box_off");
            //アイテム起動フラグ＆▲ボタンフラグをリセット
            itemPush[_no - 1] = false;
            // UseItem takes a 1-based slot and acts only while its sprite is shown. The first tap
            // selects it through PushFlagOn, the second starts btnManager.GimmicItemAction and
            // sets itemUpPush, and the third lands here to close the gimmick and deselect.
            // Example: tapping slot 2 three times gives select, use, close.
            itemUpPush[_no - 1] = false;
            //起動したオブジェクトを閉じる処理
            btnManager.GimmicItemClose();
        }
        else
        {
            //起動したアイテムフラグのリセット
            ResetPushFlag();
            //アイテム起動フラグの管理
            PushFlagOn(_no);
        }
    }

    /// <summary>
    /// Each overload checks capacity first, so a full bar shows ItemMaxSerif and leaves the
    /// picked-up object visible. Otherwise ItemGet runs, the given object is hidden, and unless
    /// _close is false the item gimmick is closed.
    /// </summary>
    public void ItemGetAction(int _no, GameObject _object = null, GameTextData.SoundSwitch _sound = GameTextData.SoundSwitch.ON, bool _close = true)
    {
        //大量アイテム所持処理
        if (isMaxItemStrage())
        {
            StartCoroutine (serifManager.ItemMaxSerif());
            return;
        }

        //アイテム獲得
        ItemGet(_no, _sound);
        //！オブジェクトを非表示
        if (_object != null)
        {
            _object.SetActive(false);
        }
        if (_close)
        {
            //アイテム表示
            btnManager.GimmicItemClose();
        }
    }

    public void ItemGetAction(int _no, tk2dSprite _sprite = null, GameTextData.SoundSwitch _sound = GameTextData.SoundSwitch.ON, bool _close = true)
    {
        //大量アイテム所持処理
        if (isMaxItemStrage())
        {
            StartCoroutine(serifManager.ItemMaxSerif());
            return;
        }

        //アイテム獲得
        ItemGet(_no, _sound);
        //！オブジェクトを非表示
        if (_sprite != null)
        {
            _sprite.gameObject.SetActive(false);
            _sprite.SetActive(false);
        }
        if (_close)
        {
            //アイテム表示
            btnManager.GimmicItemClose();
        }
    }

    public void ItemGetAction(int _no, UISprite _sprite = null, GameTextData.SoundSwitch _sound = GameTextData.SoundSwitch.ON, bool _close = true)
    {
        //大量アイテム所持処理
        if (isMaxItemStrage())
        {
            StartCoroutine(serifManager.ItemMaxSerif());
            return;
        }

        //アイテム獲得
        ItemGet(_no, _sound);
        //！オブジェクトを非表示
        if (_sprite != null)
        {
            _sprite.gameObject.SetActive(false);
            _sprite.SetActive(false);
        }
        if (_close)
        {
            //アイテム表示
            btnManager.GimmicItemClose();
        }

    }

    //アイテムを所持しているかどうか
    public bool isHaveItem(string _name)
    {
        //判別したいアイテム名称を渡す
        for (int i = 0; i < spriteName.Length; i++)
        {
            if (spriteName[i] == _name)
            {
                //存在する場合
                return true;
            }
        }
        //存在しない場合
        return false;
    }

    //使用中（起動中）のアイテム名を返す
    public string GetUsingItemName()
    {
        //起動中のアイテムを返す
        for (int i = 0; i < itemPush.Length; i++)
        {
            // Returns the first selected slot's name, or an empty string when none is selected.
            if (itemPush[i])
            {
                return spriteName[i];
            }
        }
        //起動してない場合
        return string.Empty;
    }

    //ギミック発動アイテムの状態を変更
    public void ChangeItemState(string _nowItemName,string _changeName = "")
    {
        for (int i = 0; i < itemPush.Length; i++)
        {
            // Every slot holding _nowItemName gets both its sprite and its stored name replaced,
            // so later lookups must use _changeName; with the default empty _changeName nothing
            // changes.
            if (spriteName[i] == _nowItemName && _changeName != string.Empty)
            {
                useItemSprite[i].SetSprite(_changeName);
                spriteName[i] = _changeName;
            }
        }
    }

    //使用中のアイテム名と開いているギミック名を管理する
    public bool UseItemCheck(string _name = "" , bool _nowDisable = false)
    {
        //引数がなかった場合
        if (_name == string.Empty)
        {
            Debug.Log("アイテム名が設定されてないよ！！！");
            return false;
        }

        //起動してるかどうかを管理、true=起動中=アイテムを使用している
        for (int i = 0; i < itemPush.Length; i++)
        {
            // The result is true only when the named item sits in a slot currently selected by a
            // first tap; a held but unselected item gives false. On success the name is recorded
            // in usedItemName.
            if (itemPush[i])
            {
                if (spriteName[i] == _name)
                {
                    //使用したアイテム名を管理する
                    UsedItemNameChecker(_name);
                    return true;
                }
            }
        }

        return false;
    }



    //使用したアイテム名を管理する
    private void UsedItemNameChecker(string _name)
    {
        usedItemName = _name;
    }

    //アイテムボックスの表示＆使用保護
    public void EnableItemBoxProtect()
    {
        for (int i = 0; i < useItemObj.Length; i++)
        {
            // With the collider off, Physics.Raycast calls such as the one in PlayerAction.Update
            // no longer hit the slot, and the gray tint shows the bar is locked;
            // DisableItemBoxProtect undoes both.
            useItemObj[i].GetComponent<Collider>().enabled = false;
            useItemBoxSprite[i].color = Color.gray;
            useItemSprite[i].color = Color.gray;
        }
    }
    //アイテムボックスの表示&使用保護のリセット
    public void DisableItemBoxProtect()
    {
        for (int i = 0; i < useItemObj.Length; i++)
        {
            useItemObj[i].GetComponent<Collider>().enabled = true;
            useItemBoxSprite[i].color = Color.white;
            useItemSprite[i].color = Color.white;
        }
    }


    //アイテムを使ったら
    public void UseItemViewDisable(string UseItemName)
    {
        bool FindEmpty = false;
        for (int i = 0; i < useItemSprite.Length; i++)
        {
            if (UseItemName == spriteName[i])
            {
                spriteName[i] = string.Empty;
                useItemSprite[i].gameObject.GetComponent<Renderer>().enabled = false;
                useItemSprite[i].scale = Vector3.one;
                useItemBoxSprite[i].SetSprite("item_box_off");
                itemPush[i] = false;
                itemUpPush[i] = false;
            }

            // In the same pass itemEmpty becomes the lowest index whose renderer is off. Example:
            // slots 0 and 2 filled and slot 1 just cleared gives itemEmpty 1. If every renderer
            // stays on, itemEmpty keeps its old value.
            if (!useItemSprite[i].GetComponent<Renderer>().enabled)
            {
                if (!FindEmpty)
                {
                    FindEmpty = true;
                    itemEmpty = i;
                }
            }
        }
    }

    //アイテムの最大値かどうか
    public bool isMaxItemStrage()
    {
        int _count = 0;

        for (int i = 0; i < spriteName.Length; i++)
        {
            // Full means all four names are non-empty; visible renderers are not counted here.
            if (spriteName[i] != string.Empty)
            {
                _count++;
            }
        }

        if (_count == spriteName.Length)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public void ItemGet(int _no, GameTextData.SoundSwitch _sound = GameTextData.SoundSwitch.ON)
    {
        //大量アイテム所持処理
        if (isMaxItemStrage())
        {
            StartCoroutine(serifManager.ItemMaxSerif());
            return;
        }

        if (_sound == GameTextData.SoundSwitch.ON)
        {
            //SE再生
            AudioController.Play("アイテムを入手");
        }

        // The item is found by name, so _no 3 reads the tk2dSprite on Item3. The bar slot copies
        // its spriteId and takes the name of its current sprite definition as the item name.
        tk2dSprite item = GameObject.Find("Item" + _no).GetComponent<tk2dSprite>();

        //取得したアイテムを消す
        item.gameObject.Disable();

        // The first branch fills the slot at itemEmpty when its renderer is off, scaling the
        // sprite so its longer untrimmed side is 86 units. Example: bounds of 43 by 20 give a
        // scale of 2, drawn 86 by 40.
        string itemName = item.GetCurrentSpriteDef().name;

        //次にアイテムが無い場所＆未起動のアイテム枠に獲得したアイテムを代入
        if (!useItemSprite[itemEmpty].GetComponent<Renderer>().enabled && itemEmpty < useItemSprite.Length)
        {
            //獲得したアイテム表示を代入
            useItemSprite[itemEmpty].spriteId = item.spriteId;
            //獲得したアイテム名を管理
            spriteName[itemEmpty] = itemName;
            //件数管理
            useItemSprite[itemEmpty].GetComponent<Renderer>().enabled = true;
            //表示する前にアイテムスケールを初期化
            useItemSprite[itemEmpty].scale = Vector3.one;
            //表示させるスプライトのサイズ取得
            Vector3 size = useItemSprite[itemEmpty].GetUntrimmedBounds().size;
            //長い方のサイズを基準にする
            float longSide = Math.Max(size.x, size.y);
            //上限くらいにスケールを合わせて表示
            float scale = 86f / longSide;
            //表示
            useItemSprite[itemEmpty].scale = new Vector3(scale, scale, 1f);

            useItemBoxSprite[itemEmpty].SetSprite("item_box_off");
        }
        //次が戻り値内
        else if (itemEmpty < useItemSprite.Length)
        {
            // This branch is reached when the slot at itemEmpty is already shown. The first slot
            // with an empty name is used instead, and its sprite is sized to 80 units on the
            // longer side; if no name is empty, the method returns before the itemEmpty recount.
            bool isNotEmpty = true;
            for (int i = 0; i < spriteName.Length; i++)
            {
                if (spriteName[i] == string.Empty)
                {
                    itemEmpty = i;
                    isNotEmpty = false;
                    break;
                }
            }

            if (isNotEmpty)
            {
                return;
            }
            Debug.Log("ItemGet");
            //獲得したアイテム表示を代入
            useItemSprite[itemEmpty].spriteId = item.spriteId;
            //獲得したアイテム名を管理
            spriteName[itemEmpty] = itemName;
            //件数管理
            useItemSprite[itemEmpty].GetComponent<Renderer>().enabled = true;
            //表示する前にアイテムスケールを初期化
            useItemSprite[itemEmpty].scale = Vector3.one;
            //表示させるスプライトのサイズ取得
            Vector3 size = useItemSprite[itemEmpty].GetUntrimmedBounds().size;
            //長い方のサイズを基準にする
            float longSide = Math.Max(size.x, size.y);
            //上限くらいにスケールを合わせて表示
            float scale = 80f / longSide;
            //表示
            useItemSprite[itemEmpty].scale = new Vector3(scale, scale, 1f);

            useItemBoxSprite[itemEmpty].SetSprite("item_box_off");
        }

        //空白の次の番号を管理する
        itemEmpty = 0;
        // itemEmpty is reset to the number of visible slots, which is a count rather than a
        // searched index. Example: with slots 0, 1 and 3 shown it becomes 3, which is occupied, so
        // the next ItemGet takes the fallback branch and finds slot 2.
        for (int i = 0; i < useItemSprite.Length; i++)
        {
            if (useItemSprite[i].GetComponent<Renderer>().enabled)
            {
                itemEmpty++;
            }
        }

    }
}
