/*
 * Plays stages 8 to 13 from load to clear, one test per stage, each paired with an Own builder
 * that places the stage's room sprites, zoom views and item views and passes them to F as name and
 * value pairs. The tests drive the stages with taps, selected items, screen swipes and alternating
 * tilts set through Engine.Acceleration, and advance engine time wherever a message, animation or
 * reset must finish. Several puzzles are first tried with a wrong order, a code one step short or
 * no item selected, so the tests also check what stays shut. Because the class is IDisposable,
 * xUnit calls Dispose after every test, so NoErrors runs after each test's last step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Stages 8-13, each played from its scene's start to its clear through PlayerAction taps, tilt and swipes.
public class Stages8To13Tests : StageTest, System.IDisposable
{
    // nothing the game did on the way logged an error or threw
    public void Dispose() { NoErrors(); }

    // tilt left and right in turn, one frame each, then let the effects end
    void Tilt(float x, int times)
    {
        // Even frames get +x and odd frames -x, so Tilt(1f, 12) gives six +1 and six -1 readings,
        // one Engine.Step each. Acceleration is then reset to zero so later frames see no tilt.
        for (int i = 0; i < times; i++) { Engine.Acceleration = new Vector3(i % 2 == 0 ? x : -x, 0, 0); Engine.Step(); }
        Engine.Acceleration = Vector3.zero;
        Engine.Run(1f);
    }

    /// <summary>
    /// Like an untappable start state: only the collider is turned off, and the sprite stays
    /// visible.
    /// </summary>
    static tk2dSprite NoHit(tk2dSprite t) { t.GetComponent<Collider>().enabled = false; return t; }
    /// <summary>
    /// Sets the colour to white with alpha 0. The tests later expect Alpha 1 on some of these
    /// sprites, for example LightOnCandle and AjitStep0.
    /// </summary>
    static tk2dSprite Clear(tk2dSprite t) { t.color = new Color(1, 1, 1, 0); return t; }
    static tk2dSprite[] Shine(StageScene sc)
    {
        // Shine sprites are placed in rooms 7 and 4 only, for every stage built in this class.
        return new[] { sc.Add(sc.Rooms[7], "ShineMirror", 320, 700, "shine", 0), sc.Add(sc.Rooms[4], "ShineBox", 320, 700, "shine", 0) };
    }
    // item view "Item_<view>" holding "Item<n>" (n >= 0) that shows the item's sprite, and the object "take" tapped to take it
    static tk2dSprite View(StageScene sc, string view, int n, string take, string item = null)
    {
        // The item sprite defaults to the view's name. With n below 0 no item is registered, which
        // is how Own13 builds the view for up_clue_03.
        var v = sc.ItemView(view);
        if (n >= 0) sc.Item(n, item ?? view, v);
        // Returns the take sprite so Own13 can pass the cushion to F as itemCushion.
        return sc.Add(v, take, 0, 100, item ?? view, 400, 200, -6);
    }
    // tenkey: "TenkeyBtnUp<i>" over "TenkeyNumber<i>" over "TenkeyBtnDown<i>", with the code the scene sets
    static void Tenkey(StageScene sc, GameObject zoom, params int[] answer)
    {
        tk2dSprite[] Row(string name, float y, float w, string sprite)
        {
            // Builds one sprite per digit of the answer, so four digits fill x -180, -60, 60 and
            // 180 and three stop at 60.
            return answer.Select((_, i) => sc.Add(zoom, name + i, -180 + 120 * i, y, sprite, w, w)).ToArray();
        }
        // tapTenkeyCount gets one counter for each digit, matching the length of the answer.
        F(sc, "tenkeyUpBtn", Row("TenkeyBtnUp", 220, 90, "up_tenkey_up"), "tenkeyNumber", Row("TenkeyNumber", 130, 0, "menu_number_0"),
            "tenkeyDownBtn", Row("TenkeyBtnDown", 40, 90, "up_tenkey_down"), "tapTenkeyCount", new int[answer.Length], "tenkeyAnswer", answer);
    }

    static void Own8(StageScene sc)
    {
        sc.Add(sc.Rooms[1], "Gimmic_UpVaseStore", 320, 600, "bg_9_pot", 300, 200);
        sc.Add(sc.Rooms[2], "DoorKey0", 320, 600, "bg_door", 200, 300);
        var store = sc.Zoom("UpVaseStore");
        // Four vases at x -180, -60, 60 and 180, with sprites up_9_pot_1 to up_9_pot_4.
        var vases = Enumerable.Range(0, 4).Select(i => sc.Add(store, "StoreVase" + i, -180 + 120 * i, 100, "up_9_pot_" + (i + 1), 100, 200)).ToArray();
        // The key waits in the UpGoldVase zoom, which the test expects to open only once the vase
        // order is right.
        var key = sc.Add(sc.Zoom("UpGoldVase"), "ZoomKey", 0, 100, "up_st_5_key", 120, 120);
        View(sc, "up_st_5_key", 1, "ItemKey");
        F(sc, "shine", Shine(sc), "storeVase", vases, "zoomKey", key);
    }

    [Fact]
    public void Stage8VasesInOrderGiveTheKeyForTheDoor()
    {
        Load<Stage8>(8, Own8);
        Opening(true);
        Tap("BtnReturn");
        Tap("Gimmic_UpVaseStore");
        Assert.Equal(Common(7), Said);
        // The starting x positions are captured so that later swaps can be checked by where each
        // vase ended up.
        float[] x = Enumerable.Range(0, 4).Select(i => s.Find("StoreVase" + i).transform.localPosition.x).ToArray();

        // a swap that leaves the order wrong: StoreVase0 only lifts and drops back, the gold vase stays shut
        Taps("StoreVase0", "StoreVase1", "StoreVase0");
        Assert.False(Open("UpGoldVase"));
        Tap("StoreVase0");
        // After the first swap StoreVase0 stands at vase 1's old x and StoreVase1 at vase 0's,
        // while vases 2 and 3 have not moved.
        Assert.Equal(new[] { x[1], x[0], x[2], x[3] }, Enumerable.Range(0, 4).Select(i => s.Find("StoreVase" + i).transform.localPosition.x));

        // order 1, 3, 2, 0: the first vase turns gold and opens onto the key
        Taps("StoreVase0", "StoreVase3");
        // One second lets the gold change finish before its sprite is read.
        Engine.Run(1f);
        Assert.Equal("up_9_pot_0", Sprite("StoreVase0"));
        Tap("StoreVase0");
        Assert.True(Open("UpGoldVase"));
        Assert.Equal(St(0), Said);
        Tap("ZoomKey");
        Assert.Equal(Common(26), Said);
        Tap("ItemKey");
        Assert.Equal("up_st_5_key", Held(1));
        Taps("BtnClose", "BtnClose", "BtnRight");
        // BtnRight from the vase room is expected to leave p_stageState at 2, the door's room in
        // Own8.
        Assert.Equal(2, s.Btn.p_stageState);

        // the door opens only to the selected key
        Tap("DoorKey0");
        Assert.False(Cleared);
        // Selecting slot 1 first makes the same door tap clear the stage and use the key up.
        Taps("UseItem1", "DoorKey0");
        Assert.True(Cleared);
        Assert.False(Active("DoorKey0"));
        Assert.Equal("-", Held(1));
    }

    static void Own9(StageScene sc)
    {
        var left = sc.Add(sc.Rooms[3], "Gimmic_UpLeftBox", 200, 550, "bg_5_box_01", 150, 150);
        var right = sc.Add(sc.Rooms[3], "BgCaveRightBox", 440, 550, "bg_5_box_01", 0);
        var box = sc.Zoom("UpLeftBox");
        var btns = Enumerable.Range(0, 5).Select(i => sc.Add(box, "LeftBoxBtn" + i, -200 + 100 * i, 200, "up_5_btn_" + i, 90, 90)).ToArray();
        var cover = NoHit(sc.Add(box, "LeftBoxCover", 0, 20, "up_5_box_01", 300, 200, -6));
        var stick = sc.Add(box, "ZoomStick", 0, 20, "up_cane", 150, 150);
        // The cane starts disabled through MyExtention.Disable, and the test checks that it is not
        // shown before the code.
        MyExtention.Disable(stick);
        View(sc, "up_cane", 0, "ItemStick");
        var rock = sc.Add(sc.Zoom("UpMouth"), "MouthRock", 0, 100, "up_mouth_rock", 300, 200);
        F(sc, "startRoom", 3, "shine", Shine(sc), "mouthCoverRock", rock, "leftBoxBtn", btns, "leftBoxCover", cover,
            "zoomMagicStick", stick, "answer", new[] { "3", "0", "4", "1", "2" }, "bgCaveBox", new[] { left, right });
    }

    [Fact]
    public void Stage9BoxButtonsGiveTheCaneForTheMouthRock()
    {
        Load<Stage9>(9, Own9);
        // p_stageState equals the startRoom 3 passed to F in Own9, even before the opening runs.
        Assert.Equal(3, s.Btn.p_stageState);
        Opening(true);
        Assert.True(Active("BtnReturn") && Active("BtnLeft"));
        Tap("Gimmic_UpLeftBox");
        Assert.Equal(Common(11), Said);

        // a wrong order is refused and reset; the cover stays shut
        foreach (char b in "01234") Tap("LeftBoxBtn" + b);
        Assert.Equal(Common(24), Said);
        Engine.Run(0.5f);
        Assert.Equal(Common(11), Said);
        Miss("LeftBoxCover");
        Assert.False(Shown("ZoomStick"));

        // These taps follow the answer array exactly.
        foreach (char b in "30412") Tap("LeftBoxBtn" + b);
        Assert.Equal(Common(23), Said);
        Tap("LeftBoxCover");
        Assert.Equal("bg_5_box_02", Sprite("Gimmic_UpLeftBox"));
        Tap("ZoomStick");
        Assert.Equal(St(1), Said);
        Tap("ItemStick");
        Assert.Equal("up_cane", Held(1));
        Tap("BtnClose");

        // Return opens the mouth; the rock gives way to the selected cane only
        Tap("BtnReturn");
        Assert.True(Open("UpMouth"));
        Assert.Equal(St(0), Said);
        Tap("MouthRock");
        Assert.False(Cleared);
        Taps("UseItem1", "MouthRock");
        Assert.True(Cleared);
        Assert.Equal("-", Held(1));
    }

    static void Own10(StageScene sc)
    {
        sc.Add(sc.Rooms[7], "Gimmic_UpTenkeyBox", 200, 550, "bg_8_box", 150, 150);
        var bgCover = sc.Add(sc.Rooms[7], "BgTenkeyCover", 200, 550, "bg_8_box_cover", 0);
        sc.Add(sc.Rooms[7], "Character_Jasmine", 440, 600, "bg_jasmine", 150, 300);
        var box = sc.Zoom("UpTenkeyBox");
        // Three buttons at x -150, 0 and 150, each with a picture 110 below it.
        var btns = Enumerable.Range(0, 3).Select(i => sc.Add(box, "BoxTenkeyBtn" + i, -150 + 150 * i, 200, "up_8_btn", 100, 100)).ToArray();
        var pics = Enumerable.Range(0, 3).Select(i => sc.Add(box, "BoxTenkeyPicture" + i, -150 + 150 * i, 90, "st_8_btn_01", 0)).ToArray();
        var cover = NoHit(sc.Add(box, "TenkeyBoxCover", 0, -30, "up_8_box_cover", 400, 150, -6));
        var mini = sc.Add(box, "MiniTenkeyCover", 0, -30, "up_8_mini_cover", 0);
        var ring = sc.Add(box, "ZoomPrincessRing", 0, -30, "up_princess", 120, 120);
        MyExtention.Disable(ring);
        View(sc, "up_princess", 3, "ItemPrincessRing");
        F(sc, "startRoom", 7, "shine", Shine(sc), "boxTenkeyBtn", btns, "boxTenkeyPicture", pics, "boxTenkeyCover", cover,
            "bgTenkeyCover", bgCover, "miniTenkeyCover", mini, "zoomPrincessRing", ring, "answer", new[] { 2, 0, 4 });
    }

    [Fact]
    public void Stage10BoxCodeGivesTheRingForJasmine()
    {
        Load<Stage10>(10, Own10);
        Opening(true);
        Tap("Gimmic_UpTenkeyBox");
        Assert.Equal(St(4), Said);

        // each button counts 0..4; the cover stays shut while the code is wrong
        Taps("BoxTenkeyBtn0", "BoxTenkeyBtn0", "BoxTenkeyBtn2", "BoxTenkeyBtn2", "BoxTenkeyBtn2");
        Miss("TenkeyBoxCover");
        Assert.True(Active("TenkeyBoxCover"));
        Assert.Equal("st_8_btn_03", Sprite("BoxTenkeyPicture0"));
        // The fourth tap on button 2 completes the code.
        Tap("BoxTenkeyBtn2");
        Assert.Equal(Common(23), Said);
        Tap("TenkeyBoxCover");
        // Opening the box removes all three covers: the zoom cover, the one in the room and the
        // mini cover.
        Assert.False(Active("TenkeyBoxCover") || Active("BgTenkeyCover") || Active("MiniTenkeyCover"));
        Tap("ZoomPrincessRing");
        Assert.Equal(St(3), Said);
        Tap("ItemPrincessRing");
        Assert.Equal("up_princess", Held(1));
        Tap("BtnClose");

        // Jasmine without the ring selected: her refusal; with it: the last conversation, and WordsClose clears
        Tap("Character_Jasmine");
        Assert.Equal(Conv(2)[0], Said);
        Tap("WordsClose");
        Assert.False(Cleared);
        // With the ring selected the same tap gives the first conversation and uses the ring up,
        // and only closing its words clears the stage.
        Taps("UseItem1", "Character_Jasmine");
        Assert.Equal(Conv(1)[0], Said);
        Assert.Equal("-", Held(1));
        Tap("WordsClose");
        Assert.True(Cleared);
    }

    static void Own11(StageScene sc)
    {
        var cave = sc.Rooms[3];
        sc.Add(cave, "Gimmic_UpLeftCandle", 180, 600, "bg_5_candle", 120, 200);
        sc.Add(cave, "Gimmic_UpRightCandle", 460, 600, "bg_5_candle", 120, 200);
        var hint = sc.Add(cave, "FloorHint", 320, 450, "bg_11_floor_hint", 0);
        // The floor hint starts with its renderer off, and the test expects it shown only after
        // both candles are out.
        hint.GetComponent<Renderer>().enabled = false;
        var candles = new[] { sc.Add(sc.Zoom("UpLeftCandle"), "LeftCandle", 0, 100, "up_5_candle_01", 0), sc.Add(sc.Zoom("UpRightCandle"), "RightCandle", 0, 100, "up_5_candle_01", 0) };
        sc.Add(sc.Rooms[4], "Gimmic_UpTenkey", 200, 600, "bg_tenkey", 150, 150);
        sc.Add(sc.Rooms[4], "Gimmic_UpShelf", 440, 600, "bg_shelf", 150, 150);
        // Four digits, 3, 1, 4 and 9, so the tenkey rows run from x -180 to 180.
        Tenkey(sc, sc.Zoom("UpTenkey"), 3, 1, 4, 9);
        var shelf = sc.Zoom("UpShelf");
        var open = NoHit(sc.Add(shelf, "OpenShelf0", 0, 50, "up_shelf_close", 300, 150, -6)).gameObject;
        var inside = sc.New("ShelfBox0", shelf, 0, 50, -5);
        var key = sc.Add(inside, "ZoomKeyItem", 0, 0, "up_clue_01", 120, 120, -1);
        // The key item sits inside ShelfBox0, which starts inactive so the key cannot be seen or
        // tapped until the shelf opens.
        inside.SetActive(false);
        View(sc, "up_clue_01", 1, "ItemKeyItem");
        F(sc, "shine", Shine(sc), "candle", candles, "floorHint", hint, "hintShine", Clear(sc.Add(cave, "HintShine", 320, 450, "shine", 0)),
            "roomShadow", new[] { Clear(sc.Add(cave, "RoomShadow", 320, 480, "bg_shadow", 0)) }, "zoomKeyItem", key,
            "openShelf", new[] { open }, "shelfBox", new[] { inside }, "startRoom", 3);
        // The acceleration flag is set to 取得する after F, and Tilt relies on it.
        sc.Player.p_加速度は必要か = PlayerAction.isUseAccelerate.取得する;
    }

    [Fact]
    public void Stage11CandlesOutByTiltThenTenkeyShelfAndKeyItem()
    {
        Load<Stage11>(11, Own11);
        Opening(true);
        Tap("Gimmic_UpLeftCandle");
        Assert.Equal(Common(12), Said);

        // a weak tilt leaves the flame; five strong tilts in turn put it out, the second candle brings the floor hint
        Tilt(0.5f, 12);
        Assert.Equal("up_5_candle_01", Sprite("LeftCandle"));
        Tilt(1f, 12);
        Assert.Equal("up_5_candle_vanish", Sprite("LeftCandle"));
        Assert.False(Shown("FloorHint"));
        Taps("BtnClose", "Gimmic_UpRightCandle");
        Tilt(1f, 12);
        Assert.Equal("up_5_candle_vanish", Sprite("RightCandle"));
        Assert.True(Shown("FloorHint"));
        Taps("BtnClose", "BtnRight");
        Assert.Equal(4, s.Btn.p_stageState);

        // the shelf stays shut until the tenkey code is in
        Tap("Gimmic_UpShelf");
        Assert.Equal(Common(17), Said);
        Miss("OpenShelf0");
        Assert.True(Active("OpenShelf0"));
        Taps("BtnClose", "Gimmic_UpTenkey");
        Assert.Equal(Common(27), Said);
        // Three ups on digit 0, one on digit 1 and four on digit 2 give 3, 1, 4; digit 3 is still
        // at its start, so the code is not yet accepted.
        Taps("TenkeyBtnUp0", "TenkeyBtnUp0", "TenkeyBtnUp0", "TenkeyBtnUp1", "TenkeyBtnUp2", "TenkeyBtnUp2", "TenkeyBtnUp2", "TenkeyBtnUp2");
        Assert.NotEqual(Common(23), Said);
        // A single down on digit 3 reads menu_number_9, which completes 3, 1, 4, 9.
        Tap("TenkeyBtnDown3");
        Assert.Equal("menu_number_9", Sprite("TenkeyNumber3"));
        Assert.Equal(Common(23), Said);
        Taps("BtnClose", "Gimmic_UpShelf", "OpenShelf0");
        Assert.True(Active("ShelfBox0"));
        Tap("ZoomKeyItem");
        Assert.Equal(St(0), Said);
        Tap("ItemKeyItem");
        Assert.Equal("up_clue_01", Held(1));
        // Taking the key item is enough to clear, with no door step in this stage.
        Assert.True(Cleared);
    }

    static void Own12(StageScene sc)
    {
        var room = sc.Rooms[1];
        var panel = sc.Add(room, "Gimmic_UpPanelTenkey", 180, 620, "bg_11_panel", 150, 150);
        // A 3 by 3 grid of small room panels 30 apart, mirroring the zoom panels.
        var bgPanels = Enumerable.Range(0, 9).Select(i => sc.Add(room, "BgPanelBtn" + i, 150 + 30 * (i % 3), 650 - 30 * (i / 3), "up_st_3_trout_1", 0)).ToArray();
        var market = sc.Add(room, "Gimmic_UpMarketBox", 460, 620, "bg_7_box_01", 150, 150);
        var bgNeck = sc.Add(room, "BgNeklace", 320, 450, "bg_11_neklace", 0);
        var neck = sc.Add(room, "ZoomNeklace", 320, 450, "bg_11_neklace", 100, 80);
        var zoom = sc.Zoom("UpPanelTenkey");
        // Panel i sits at column i % 3 and row i / 3, so PanelBtn4 is at (0, 90) and PanelBtn8 at
        // (150, -40).
        var panels = Enumerable.Range(0, 9).Select(i => sc.Add(zoom, "PanelBtn" + i, -150 + 150 * (i % 3), 220 - 130 * (i / 3), "up_st_3_trout_1", 100, 100)).ToArray();
        var box = sc.Zoom("UpMarketBox");
        var panelBox = sc.Add(box, "MarketBox", 0, 50, "up_7_box_01", 0);
        var cover = NoHit(sc.Add(box, "OpenMarketBox", 0, 50, null, 300, 200, -6));
        var key = sc.Add(box, "ZoomKeyItem", 0, 50, "up_clue_02", 120, 120);
        key.gameObject.SetActive(false);
        View(sc, "up_st_11_items_01", 1, "ItemNeklace");
        View(sc, "up_clue_02", 0, "ItemKeyItem");
        F(sc, "shine", Shine(sc), "panelBtn", panels, "bgPanelBtn", bgPanels, "zoomKeyItem", key, "bgNeklace", bgNeck, "zoomNeklace", neck,
            "panelBox", panelBox, "boxCoverCollider", cover.gameObject, "bgColorPanel", panel.gameObject, "bgMarketBox", market,
            "answer", new[] { true, false, true, false, true, false, true, false, true });
    }

    [Fact]
    public void Stage12PanelCodeOpensTheMarketBoxAndTheKeyItemArrivesAsItself()
    {
        Load<Stage12>(12, Own12);
        Opening(false);
        Tap("BtnReturn");
        Assert.Equal(1, s.Btn.p_stageState);
        Tap("ZoomNeklace");
        Assert.Equal(St(1), Said);
        Tap("ItemNeklace");
        Assert.Equal("up_st_11_items_01", Held(1));
        Assert.False(Active("BgNeklace"));

        // the box stays shut while a wrong panel is lit
        Tap("Gimmic_UpMarketBox");
        Assert.Equal(Common(9), Said);
        Miss("OpenMarketBox");
        Assert.True(Active("OpenMarketBox"));
        Taps("BtnClose", "Gimmic_UpPanelTenkey");
        Assert.Equal(Common(27), Said);
        // All five panels of the answer are lit, plus panel 1, which the room grid also shows lit
        // through BgPanelBtn1.
        foreach (int i in new[] { 0, 2, 4, 6, 1, 8 }) Tap("PanelBtn" + i);
        Assert.Equal("up_st_11_trout", Sprite("BgPanelBtn1"));
        Assert.NotEqual(Common(23), Said);
        // A second tap on panel 1 turns it back to up_st_3_trout_1, leaving only the even panels
        // lit, and the code is accepted.
        Tap("PanelBtn1");
        Assert.Equal("up_st_3_trout_1", Sprite("PanelBtn1"));
        Assert.Equal(Common(23), Said);
        Assert.False(On("Gimmic_UpPanelTenkey"));

        Taps("BtnClose", "Gimmic_UpMarketBox");
        Assert.Equal(Common(23), Said);
        Tap("OpenMarketBox");
        Assert.Equal("bg_7_box_02", Sprite("Gimmic_UpMarketBox"));
        Tap("ZoomKeyItem");
        Assert.Equal(St(0), Said);
        Tap("ItemKeyItem");
        // The necklace stays in slot 1 and the key item arrives in slot 2 under its own sprite
        // up_clue_02.
        Assert.Equal(new[] { "up_st_11_items_01", "up_clue_02" }, new[] { Held(1), Held(2) });
        Assert.True(Cleared);
    }

    static void Own13(StageScene sc)
    {
        var cave = sc.Rooms[3];
        var left = sc.Add(cave, "Gimmic_UpLeftBox", 180, 600, "bg_5_box_01", 150, 150);
        var right = sc.Add(cave, "BgCaveRightBox", 460, 450, "bg_5_box_01", 0);
        sc.Add(cave, "Gimmic_UpLeftCandle", 460, 620, "bg_5_candle", 120, 200);
        var bgCandle = sc.Add(cave, "BgCaveCandle0", 460, 620, "bg_5_candle", 0);
        var candle = sc.Add(sc.Zoom("UpLeftCandle"), "LeftCandle0", 0, 100, "up_5_candle", 150, 250);
        var room = sc.Rooms[4];
        var knife = sc.Add(room, "ZoomKinfe", 180, 450, "bg_naihu", 120, 80);
        var cushion = sc.Add(room, "ZoomCushion", 460, 450, "bg_cashion", 150, 100);
        sc.Add(room, "Gimmic_UpTabel", 320, 650, "bg_table", 200, 150);
        // The candle light in the room starts fully transparent, like its match LightOnCandle in
        // the table zoom.
        var bgLight = Clear(sc.Add(room, "BgLightOnCandle", 320, 700, "bg_candle_light", 0));
        var table = sc.Zoom("UpTabel");
        sc.Add(table, "SetCandlle", 0, 100, "up_table_candle", 150, 150);
        var light = Clear(sc.Add(table, "LightOnCandle", 0, 150, "up_candle_light", 0));
        var box = sc.Zoom("UpLeftBox");
        // Three digits, 7, 2 and 1, so the tenkey rows take x -180, -60 and 60.
        Tenkey(sc, box, 7, 2, 1);
        var cover = NoHit(sc.Add(box, "LeftBoxCover", 0, -80, "up_5_box_01", 300, 100, -6));
        var key = sc.Add(box, "ZoomKeyItem", 0, -80, "up_clue_03", 100, 80);
        // The key item starts disabled through MyExtention.Disable, and the test checks that it is
        // not shown before the code.
        MyExtention.Disable(key);
        // An empty UpKeyItem zoom is created, and the test expects it to open once the key item is
        // taken.
        sc.Zoom("UpKeyItem");
        var steps = new[] { Clear(sc.Add(sc.Rooms[1], "AjitStep0", 320, 500, "bg_ajit_step", 0)) };
        View(sc, "up_naihu", 2, "ItemKinfe");
        var itemCushion = View(sc, "up_st_13_cashion", 3, "ItemCushion", "up_st_13_cashion_01");
        View(sc, "up_5_candle", 1, "ItemCandle");
        // With -1 the view gets no item entry, only its ItemKeyItem take sprite.
        View(sc, "up_clue_03", -1, "ItemKeyItem");
        F(sc, "startRoom", 3, "shine", Shine(sc), "zoomKeyItem", key, "zoomKinfe", knife, "zoomCushion", cushion, "itemCushion", itemCushion,
            "leftBoxCover", cover, "lightOnCandle", light, "bgLightOnCandlle", bgLight, "bgCaveCandle", new[] { bgCandle },
            "candleUpCollider", new[] { candle.gameObject }, "ajitStep", steps, "bgCaveBox", new[] { left, right }, "judgeRange", 150f);
        // The swipe flag has to be on for the cushion cut.
        sc.Player.p_スワイプを使うか = PlayerAction.isUseSwipe.使用する;
    }

    [Fact]
    public void Stage13CushionCandleTenkeyAndKeyItemLeadToTheAjitStep()
    {
        Load<Stage13>(13, Own13);
        Opening(false);
        Tap("BtnRight");
        Assert.Equal(4, s.Btn.p_stageState);
        Tap("ZoomKinfe");
        Assert.Equal(St(1), Said);
        Taps("ItemKinfe", "ZoomCushion");
        Assert.Equal(St(6), Said);
        Tap("ItemCushion");
        Assert.Equal(new[] { "up_naihu", "up_st_13_cashion_01" }, new[] { Held(1), Held(2) });

        // the cushion is cut only by a swipe to the right with the knife selected
        Taps("UseItem2", "UseItem2");
        Assert.True(Open("Item_up_st_13_cashion"));
        // The swipe spans 340 along x at height 580, against the judgeRange 150 set in Own13.
        Vector2 a = new Vector2(150, 580), b = new Vector2(490, 580);
        // This first swipe comes before the knife is selected.
        Engine.Swipe(a, b);
        Tap("UseItem1");
        // With the knife selected, the leftward swipe still leaves the cushion on
        // up_st_13_cashion_01.
        Engine.Swipe(b, a);
        Assert.Equal("up_st_13_cashion_01", Sprite("ItemCushion"));
        // Only a rightward swipe with the knife turns the cushion to _02 and uses the knife up.
        Engine.Swipe(a, b);
        Assert.Equal("up_st_13_cashion_02", Sprite("ItemCushion"));
        Assert.Equal(new[] { "-", "up_st_13_cashion_02" }, new[] { Held(1), Held(2) });
        Taps("BtnClose2", "BtnLeft");

        // the candle, lit on the table only when selected
        Tap("Gimmic_UpLeftCandle");
        Assert.Equal(Common(12), Said);
        Tap("LeftCandle0");
        Assert.Equal("up_5_candle", Held(1));
        // Taking the candle removes BgCaveCandle0 from the cave and closes the candle zoom.
        Assert.False(Active("BgCaveCandle0") || Open("UpLeftCandle"));
        Taps("BtnRight", "Gimmic_UpTabel", "SetCandlle");
        Assert.Equal(St(4), Said);
        // With the candle selected, the same tap lights it; after 0.5 s LightOnCandle is fully
        // opaque and the candle is used up.
        Taps("UseItem1", "SetCandlle");
        Engine.Run(0.5f);
        Assert.Equal(St(5), Said);
        Assert.Equal(1f, Alpha("LightOnCandle"));
        Assert.Equal("-", Held(1));
        Taps("BtnClose", "BtnLeft", "Gimmic_UpLeftBox");
        Assert.Equal(Common(11), Said);

        // the box cover stays shut until the code, then the key item is shown and BtnClose leads out
        Miss("LeftBoxCover");
        Assert.False(Shown("ZoomKeyItem"));
        // Three downs on digit 0, which the code expects to read 7, then two ups on digit 1 and
        // one on digit 2 give 7, 2, 1.
        Taps("TenkeyBtnDown0", "TenkeyBtnDown0", "TenkeyBtnDown0", "TenkeyBtnUp1", "TenkeyBtnUp1", "TenkeyBtnUp2");
        Assert.Equal(Common(23), Said);
        Tap("LeftBoxCover");
        Assert.Equal("bg_5_box_02", Sprite("Gimmic_UpLeftBox"));
        Tap("ZoomKeyItem");
        Assert.Equal(St(0), Said);
        Tap("ItemKeyItem");
        // Taking the key item opens UpKeyItem instead of clearing at once.
        Assert.True(Open("UpKeyItem"));
        Assert.Equal(St(3), Said);
        Assert.False(Cleared);
        // This is the only Tap in these tests given a time, 4 s; the clear is checked after it.
        Tap("BtnClose", 4f);
        Assert.True(Cleared);
        // The clear leaves p_stageState at 1, and AjitStep0, which starts transparent, is now
        // fully opaque.
        Assert.Equal(1, s.Btn.p_stageState);
        Assert.Equal(1f, Alpha("AjitStep0"));
    }
}
