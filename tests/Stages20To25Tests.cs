/*
 * Stages 20 to 25 are played through the shared scene harness. Each Fact first calls Play with a
 * static builder (St20 to St25), which places sprites in rooms and zooms and hands them to the
 * stage's GameManager fields by name through Set. The Fact then drives the stage with the helpers
 * Take, Dial and LampKey, checking dialogue, held items, alpha and collider state after each step.
 * Stages 21 to 25 all end through LampKey, so their builders must call Lamp, and the earlier steps
 * must leave the player back in room 0 with no zoom open.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneBuilder;

// Stages 20-25 played from their scene's start conversation to their clear through PlayerAction taps,
// touches and tilt. Each builder adds the stage's own objects to the common scene.
public class Stages20To25Tests : StageTest
{
    // loads "stN" (and an "ED" scene after it for stage 25) and plays the start conversation to the ring zoom
    void Play<T>(int n, Action<StageScene> own) where T : GameManager
    {
        // Load builds the common scene with the stage's own objects before the opening runs, so
        // the GameManager fields set by the builder are in place when the conversation starts.
        Load<T>(n, own);
        // Stage 25's clear loads a scene named "ED", so it is registered here with a marker object
        // that the stage 25 Fact looks for after the ending transition.
        if (n == 25) Engine.AddScene("ED", () => new GameObject("EndingRoot"));
        Opening(true);
    }

    /// <summary>
    /// Reads the four item-box slots in order into one array, so a whole inventory can be compared
    /// at once. Empty slots come back as "-", as the later asserts show.
    /// </summary>
    string[] Held() { return Enumerable.Range(1, 4).Select(Held).ToArray(); }
    // "ZoomX" opens the item view (its line), "ItemX" takes the item and hides the zoom object
    void Take(string zoom, string item, string sprite, string said)
    {
        // The zoom tap produces the pickup line before the item is taken, so the dialogue is
        // checked between the two taps.
        Tap(zoom);
        Assert.Equal(said, Said);
        Tap(item);
        // Contains is used rather than a slot index because earlier pickups decide which slot the
        // item lands in.
        Assert.Contains(sprite, Held());
        Assert.False(Active(zoom));
    }
    void Dial(params int[] taps)
    {
        for (int i = 0; i < taps.Length; i++)
            for (int t = 0; t < taps[i]; t++) Tap("TenkeyBtnUp" + i, 0.05f);
    }
    // the lamp key only opens its code zoom until the code is in; then it clears the stage
    void LampKey(Action enterCode)
    {
        // Common(29) is the line the lamp zoom gives before the code is entered. LampKey relies on
        // the player being in room 0 with no zoom open.
        Tap("Gimmic_UpLamp");
        Assert.Equal(Common(29), Said);
        Tap("ZoomLampKey");
        Assert.True(Open("UpLampKey"));
        // The stage must not clear just from opening the code view; only the entry passed in may
        // complete it.
        Assert.False(Cleared);
        enterCode();
        // Common(23) is expected right after the last correct input, before the zoom is closed.
        Assert.Equal(Common(23), Said);
        Tap("BtnClose");
        Assert.True(Open("UpLamp"));
        // After the code is solved, the key in the lamp zoom is still tappable, and that tap is
        // what triggers the clear checked by Done.
        Assert.True(Engine.Tap(s.Find("ZoomLampKey")));
        Done();
    }

    // room 0: the lamp; its zoom "UpLamp" holds the lamp key; "UpLampKey" holds a tenkey of n dials (down buttons
    // only for numbers: the letter and mark stages override only the up step)
    static GameObject Lamp(StageScene s, int dials, int[] answer, string face, bool keyOn)
    {
        // The lamp gimmick sits in room 0, so every stage using LampKey must return there before
        // the lamp step.
        s.Add(s.Rooms[0], "Gimmic_UpLamp", 160, 760, "bg_lamp", 160, 160);
        var lamp = s.Zoom("UpLamp");
        // keyOn decides whether the key answers taps from the start. Stage 21 passes false so the
        // key stays dead until its screw is set.
        s.Add(lamp, "ZoomLampKey", -100, 100, "up_lamp_key", 160, 160).GetComponent<Collider>().enabled = keyOn;
        var z = s.Zoom("UpLampKey");
        // The three arrays always have the dials length. Only down gets entries solely for the
        // number face, so for the letter and mark faces it holds nulls.
        tk2dSprite[] up = new tk2dSprite[dials], down = new tk2dSprite[dials], no = new tk2dSprite[dials];
        for (int i = 0; i < dials; i++)
        {
            // Dials are spaced 100 apart from x = -150, so three dials sit at -150, -50 and 50.
            up[i] = s.Add(z, "TenkeyBtnUp" + i, -150 + 100 * i, 220, "menu_up", 80, 80);
            // Each number sprite starts as face + "0". The Facts expect the shown value's digits
            // appended to the face, for example "alphabet_0" + "2" gives "alphabet_02".
            no[i] = s.Add(z, "TenkeyNumber" + i, -150 + 100 * i, 120, face + "0", 0);
            if (face == "menu_number_") down[i] = s.Add(z, "TenkeyBtnDown" + i, -150 + 100 * i, 20, "menu_down", 80, 80);
        }
        Set(s.Game, "tenkeyUpBtn", up); Set(s.Game, "tenkeyDownBtn", down); Set(s.Game, "tenkeyNumber", no);
        // tapTenkeyCount starts at all zeros, matching the "0" sprites above. answer must have one
        // entry per dial.
        Set(s.Game, "tapTenkeyCount", new int[dials]); Set(s.Game, "tenkeyAnswer", answer);
        return lamp;
    }

    // an item view "Item_<sprite>" with the tap target and "Item<n>" showing the item
    static void View(StageScene s, int n, string sprite, string target, float w = 300)
    {
        // The item view is named "Item_" + sprite (the stage 25 Fact opens "Item_" + banana). The
        // tap target is added inside it at depth -6 so it sits over the view.
        var view = s.ItemView(sprite);
        s.Item(n, sprite, view);
        s.Add(view, target, 0, 100, sprite, w, 300, -6);
    }

    /// <summary>
    /// Coins and CoinItems are parallel: index i names the room-0 zoom and view target
    /// ("Zoom"/"Item" + Coins[i] + "Coin") and the sprite that coin adds to the item box.
    /// </summary>
    static readonly string[] Coins = { "Gold", "Fire", "Ground", "Silver" };
    static readonly string[] CoinItems = { "up_st_20_iteme_03_b", "up_st_20_iteme_01_b", "up_st_20_iteme_02_b", "up_st_20_iteme_05_b" };

    // four coins in room 0; the ajit mouth zoom (opened by Return) with three coin slots, the sun mark, the rock
    // and the way out behind it
    static void St20(StageScene s)
    {
        var g = s.Game;
        // These field names are the GameManager's own and are passed as they stand, in the same
        // order as Coins.
        string[] fields = { "zoomGoldCoin", "zoomFireCoin", "zoomGroundCoinl", "zoomSilverCoin" };
        for (int i = 0; i < 4; i++)
        {
            // Coins are laid out 125 apart from x = 130: 130, 255, 380 and 505.
            Set(g, fields[i], s.Add(s.Rooms[0], "Zoom" + Coins[i] + "Coin", 130 + 125 * i, 720, "bg_st_20_coin", 100, 100));
            View(s, i, CoinItems[i], "Item" + Coins[i] + "Coin");
        }
        var mouth = s.Zoom("UpAjitMouth");
        tk2dSprite[] set = new tk2dSprite[3], bg = new tk2dSprite[3];
        for (int i = 0; i < 3; i++)
        {
            set[i] = s.Add(mouth, "SetCoin" + i, -150 + 150 * i, 220, null, 120, 120, -7);
            // Both the slot sprites and their room-0 copies start with hidden renderers. The
            // wrong-answer steps check that they are hidden again after a refusal.
            set[i].GetComponent<Renderer>().enabled = false;
            bg[i] = s.Add(s.Rooms[0], "BgCoin" + i, 200 + 120 * i, 520, null, 0);
            bg[i].GetComponent<Renderer>().enabled = false;
        }
        var sun = s.Add(mouth, "SunMark", 0, 220, "up_st_20_sun", 0);
        // The sun mark starts black at full alpha.
        sun.color = new Color(0f, 0f, 0f, 1f);
        var exit = s.Add(mouth, "ClearColldier", 0, 40, null, 300, 150);
        // The way out starts with its collider off. Only the correct coin order turns it on, which
        // is what the last part of the stage 20 Fact checks.
        exit.GetComponent<Collider>().enabled = false;
        Set(g, "setCoin", set); Set(g, "bgsetCoin", bg); Set(g, "sunMark", sun); Set(g, "clearCollider", exit.gameObject);
        Set(g, "ajitMouthRock", s.Add(mouth, "AjitMouthRock", 0, 40, "up_st_20_rock", 0));
        // The answer is given as item sprite names: fire, gold, silver, that is CoinItems indices
        // 1, 0 and 3.
        Set(g, "answer", new[] { CoinItems[1], CoinItems[0], CoinItems[3] });
    }

    [Fact]
    public void Stage20ThreeCoinsInTheAnswersOrderOpenTheWayOut()
    {
        Play<Stage20>(20, St20);
        // said[i] is the St line index each coin pickup produces, in Coins order.
        int[] said = { 3, 1, 2, 8 };
        for (int i = 0; i < 4; i++) Take("Zoom" + Coins[i] + "Coin", "Item" + Coins[i] + "Coin", CoinItems[i], St(said[i]));
        Assert.Equal(CoinItems, Held());
        Tap("BtnReturn");
        Assert.True(Open("UpAjitMouth"));
        Assert.Equal(St(0), Said);

        // a wrong set of three: refused, and all four coins come back
        for (int i = 0; i < 3; i++) { Use(CoinItems[i]); Tap("SetCoin" + i); }
        // Slot 0 held gold, so its room copy shows the gold coin sprite with "_d" in place of
        // "_b".
        Assert.Equal("up_st_20_iteme_03_d", Sprite("BgCoin0"));
        Assert.Equal(Common(24), Said);
        // The coins come back only after the refusal plays out. Half a second is enough for the
        // return checked below.
        Engine.Run(0.5f);
        Assert.Equal(CoinItems, Held());
        // After a refusal, slot 0 still takes taps but is hidden, so a new attempt can start right
        // away.
        Assert.True(On("SetCoin0"));
        Assert.False(Shown("SetCoin0") || Shown("BgCoin0"));
        Assert.False(On("ClearColldier"));

        // fire, gold, silver: the sun mark shows, the rock fades, the way out opens
        int[] order = { 1, 0, 3 };
        // order maps slot j to a coin index, so fire goes in slot 0, gold in slot 1 and silver in
        // slot 2.
        for (int j = 0; j < 3; j++) { Use(CoinItems[order[j]]); Tap("SetCoin" + j); }
        Assert.Equal(Common(23), Said);
        Assert.False(Open("UpAjitMouth"));
        // The sun, rock and exit changes only happen over the following two seconds, so the mouth
        // zoom has already closed when they are checked.
        Engine.Run(2f);
        Assert.Equal(St(7), Said);
        Assert.Equal(0f, Alpha("AjitMouthRock"));
        Assert.True(On("ClearColldier"));
        // Used coins leave their slots as "-" and the other items keep their places, so the unused
        // ground coin stays in slot 2.
        Assert.Equal(new[] { "-", "-", CoinItems[2], "-" }, Held());
        Tap("BtnReturn");
        Assert.Equal(St(7), Said);
        // Opening the way out is not enough to clear; the exit collider must be tapped.
        Assert.False(Cleared);
        Assert.True(Engine.Tap(s.Find("ClearColldier")));
        Done();
    }

    // room 0: lamp (key loose until the screw is set), market box with screws, water cup; tilt on, swipe off
    static void St21(StageScene s)
    {
        var r = s.Rooms[0];
        var g = s.Game;
        var lamp = Lamp(s, 3, new[] { 2, 0, 1 }, "alphabet_0", false);
        // The screw slot lies in the lamp zoom and starts invisible. Setting the screw shows it
        // and enables the key collider given false by Lamp.
        s.Add(lamp, "SetScrew", 120, 220, "up_screw_04", 100, 100).GetComponent<Renderer>().enabled = false;
        Set(g, "zoomLampKey", s.Find("ZoomLampKey").GetComponent<tk2dSprite>());
        s.Add(r, "Gimmic_UpMarketBox", 480, 760, "bg_7_box_01", 160, 160);
        var box = s.Zoom("UpMarketBox");
        Set(g, "zoomScrew", new[] { s.Add(box, "BoxScrew0", -100, 150, "bg_screw", 80, 80), s.Add(box, "BoxScrew1", 100, 150, "bg_screw", 80, 80) });
        View(s, 0, "up_screw_04", "ItemScrew");
        s.Add(r, "Gimmic_UpWaterCup", 320, 560, "bg_st_21_cup", 160, 160);
        Set(g, "insideWater", s.Add(s.Zoom("UpWaterCup"), "InsideWater", 0, 100, "up_st_21_water", 0));
        Set(g, "miniInsideWater", s.Add(r, "MiniInsideWater", 320, 560, "bg_st_21_water", 0));
        Set(g, "bgInsideWater", s.Add(s.Rooms[1], "BgInsideWater", 320, 560, "bg_st_21_water", 0));
        // X_judge is the tilt threshold. The Fact pours with an x of -0.6 (magnitude 0.6, at least
        // 0.5) and first zooms the cup at 0.3, which stays below it.
        Set(g, "X_judge", 0.5f);
        // Tilt input starts on; once the water has poured, the Fact expects it to be switched off.
        s.Player.p_加速度は必要か = PlayerAction.isUseAccelerate.取得する;
    }

    [Fact]
    public void Stage21ScrewWaterTiltAndLetterCodeClear()
    {
        Play<Stage21>(21, St21);
        Tap("Gimmic_UpLamp");
        Assert.Equal(St(3), Said);
        // Miss is used because the key's collider is off until the screw is set, so the code view
        // must stay closed.
        Miss("ZoomLampKey");
        Assert.False(Open("UpLampKey"));
        Tap("BtnClose");

        Tap("Gimmic_UpMarketBox");
        Assert.Equal(St(2), Said);
        // The screw comes from the market box zoom, and BoxScrew1 is the one that yields the item.
        // The follow-up Common(9) line is checked right after.
        Take("BoxScrew1", "ItemScrew", "up_screw_04", St(1));
        Assert.Equal(Common(9), Said);
        Tap("BtnClose");
        Tap("Gimmic_UpLamp");
        Use("up_screw_04");
        Tap("SetScrew");
        // The fixed line the stage says once the screw is in place.
        Assert.Equal("直ったみたいだよ！", Said);
        Assert.True(Shown("SetScrew") && On("ZoomLampKey"));
        Assert.Equal(new[] { "-", "-", "-", "-" }, Held());
        Tap("BtnClose");

        // the water pours only with the cup zoomed and |x| >= X_judge, once
        Engine.Acceleration = new Vector3(-0.9f, 0, 0);
        Engine.Run(0.2f);
        Assert.Equal(1f, Alpha("InsideWater"));
        // Below the 0.5 threshold before the cup zoom opens, so entering the zoom does not pour at
        // once.
        Engine.Acceleration = new Vector3(0.3f, 0, 0);
        Tap("Gimmic_UpWaterCup");
        Assert.Equal(St(0), Said);
        Assert.Equal(1f, Alpha("InsideWater"));
        Engine.Acceleration = new Vector3(-0.6f, 0, 0);
        Engine.Run(1f);
        // Tilt is reset to zero so that later steps run with no acceleration.
        Engine.Acceleration = Vector3.zero;
        Assert.Equal(0f, Alpha("InsideWater"));
        Assert.Equal(0f, Alpha("BgInsideWater"));
        Assert.Equal(PlayerAction.isUseAccelerate.取得しない, s.Player.p_加速度は必要か);
        Tap("BtnClose");

        LampKey(() =>
        {
            // The answer {2, 0, 1} is reached with up taps only. When the code completes, the up
            // buttons stop taking taps.
            Dial(2, 0, 1);
            Assert.Equal("alphabet_02", Sprite("TenkeyNumber0"));
            Assert.False(On("TenkeyBtnUp0"));
        });
    }

    // room 0: lamp, desk (zoom with water on it), cloth; the cloth's room mark in room 1
    static void St22(StageScene s)
    {
        var r = s.Rooms[0];
        // The number face is the one that gets down buttons, which this stage needs to reach 9.
        Lamp(s, 3, new[] { 1, 9, 0 }, "menu_number_", true);
        s.Add(r, "Gimmic_UpDesk", 480, 760, "bg_desk", 160, 160);
        // The water on the desk lies in the desk zoom and is only removed by the cloth.
        s.Add(s.Zoom("UpDesk"), "OnDeskWater", 0, 150, "up_st_22_water", 300, 200);
        Set(s.Game, "zoomCloth", s.Add(r, "ZoomCloth", 320, 560, "bg_st_14_cloth", 120, 120));
        Set(s.Game, "bgCloth", s.Add(s.Rooms[1], "BgCloth", 320, 560, "bg_st_14_cloth", 0));
        View(s, 0, "up_st_14_cloth", "ItemCloth");
    }

    [Fact]
    public void Stage22ClothWipesTheDeskAndTheCodeClears()
    {
        Play<Stage22>(22, St22);
        Tap("Gimmic_UpDesk");
        Assert.Equal(St(1), Said);
        // Tapping the water without the cloth selected must leave it fully visible.
        Tap("OnDeskWater", 1f);
        Assert.Equal(1f, Alpha("OnDeskWater"));
        Tap("BtnClose");

        Take("ZoomCloth", "ItemCloth", "up_st_14_cloth", St(0));
        // Taking the cloth also deactivates its room-1 copy.
        Assert.False(Active("BgCloth"));
        Tap("Gimmic_UpDesk");
        Use("up_st_14_cloth");
        Tap("OnDeskWater", 1f);
        Assert.Equal(0f, Alpha("OnDeskWater"));
        Assert.Equal(St(2), Said);
        // The cloth is used up by the wipe.
        Assert.DoesNotContain("up_st_14_cloth", Held());
        Tap("BtnClose");

        LampKey(() =>
        {
            // The answer is {1, 9, 0}: one up tap sets dial 0 to 1, one down tap on dial 1 wraps 0
            // to 9, and dial 2 already shows 0.
            Tap("TenkeyBtnUp0");
            Tap("TenkeyBtnDown1");
            Assert.Equal("menu_number_9", Sprite("TenkeyNumber1"));
        });
    }

    // room 0: lamp (mark tenkey 0-6), cushion (zoom with the leaf's hollow), leaf
    static void St23(StageScene s)
    {
        var r = s.Rooms[0];
        // The mark face cycles 0 to 6, and the answer {6, 0, 2} needs a wrap on dial 1.
        Lamp(s, 3, new[] { 6, 0, 2 }, "mark_0", true);
        s.Add(r, "Gimmic_UpCushion", 480, 760, "bg_cushion", 160, 160);
        // The leaf's hollow starts with its renderer off. Placing the leaf shows it and turns off
        // its collider.
        s.Add(s.Zoom("UpCushion"), "SetLeaf", 0, 150, "up_items_02", 150, 150).GetComponent<Renderer>().enabled = false;
        Set(s.Game, "zoomLeaf", s.Add(r, "ZoomLeaf", 320, 560, "bg_leaf", 120, 120));
        View(s, 0, "up_items_02", "ItemLeaf");
    }

    [Fact]
    public void Stage23LeafSetAndMarkCodeClear()
    {
        Play<Stage23>(23, St23);
        Tap("Gimmic_UpCushion");
        Assert.Equal(St(0), Said);
        Tap("SetLeaf");
        // Tapping the hollow with no leaf selected must leave it hidden.
        Assert.False(Shown("SetLeaf"));
        Tap("BtnClose");

        Take("ZoomLeaf", "ItemLeaf", "up_items_02", St(1));
        Tap("Gimmic_UpCushion");
        Use("up_items_02");
        Tap("SetLeaf");
        Assert.True(Shown("SetLeaf"));
        Assert.False(On("SetLeaf"));
        Assert.Equal(St(3), Said);
        Tap("BtnClose");

        // marks run 0..6: the seventh tap comes back to 0
        LampKey(() =>
        {
            // Dial 0 gets 6 taps to show 6, dial 1 gets 7 taps to wrap back to 0, and dial 2 gets
            // 2 taps.
            Dial(6, 7, 2);
            Assert.Equal("mark_06", Sprite("TenkeyNumber0"));
            Assert.Equal("mark_00", Sprite("TenkeyNumber1"));
        });
    }

    // room 0: lamp (five up-down buttons), room candle, way to the cave; room 1: ways to the ajit and back;
    // cave (3) and ajit (9): two candle zooms, a floor zoom with its hint, a shadow. A candle zoom "Up*Candle" has no
// collider of its own: its name contains "LeftCandle"/"RightCandle", which Stage24 would light like a candle
    static void St24(StageScene s)
    {
        var R = s.Rooms;
        var g = s.Game;
        // With zero dials the tenkey arrays are empty. The code zoom instead takes the five
        // UpDownBtn buttons added below, and its answer is the tap order.
        Lamp(s, 0, new int[0], "", true);
        var btns = new tk2dSprite[5];
        for (int i = 0; i < 5; i++) btns[i] = s.Add(s.Find("UpLampKey"), "UpDownBtn" + i, -200 + 100 * i, 150, "up_st_24_btn", 80, 80);
        Set(g, "upDownBtn", btns);
        // The buttons must be tapped in the order 3, 1, 4, 0, 2.
        Set(g, "answer", new[] { 3, 1, 4, 0, 2 });
        Set(g, "zoomRoomCandle", s.Add(R[0], "ZoomRoomCandle", 480, 760, "bg_st_24_candle", 120, 120));
        Set(g, "bgZoomRoomCandle", s.Add(R[1], "BgRoomCandle", 320, 800, "bg_st_24_candle", 0));
        View(s, 0, "up_st_24_items", "ItemRoomCandle");
        s.Add(R[0], "BgCave", 320, 560, "bg_cave", 200, 120);
        s.Add(R[1], "GoToAjit", 200, 600, "bg_ajit", 160, 160);
        s.Add(R[1], "GoToPrison", 440, 600, "bg_prison", 160, 160);
        // pre and room are parallel: index 0 is the cave in room 3 with no prefix, and index 1 is
        // the ajit in room 9 with the "Ajit" prefix.
        string[] pre = { "", "Ajit" };
        int[] room = { 3, 9 };
        tk2dSprite[] hint = new tk2dSprite[2], bgHint = new tk2dSprite[2];
        for (int k = 0; k < 2; k++)
        {
            var rm = R[room[k]];
            foreach (string side in new[] { "Left", "Right" })
            {
                s.Add(rm, "Gimmic_Up" + pre[k] + side + "Candle", side == "Left" ? 160 : 480, 760, "bg_candle", 160, 160);
                var zoom = s.Zoom("Up" + pre[k] + side + "Candle");
                // The collider is removed so that only the candle sprite added next answers taps
                // inside the zoom.
                UnityEngine.Object.DestroyImmediate(zoom.GetComponent<Collider>());
                s.Add(zoom, pre[k] + side + "Candle", 0, 150, "up_5_candle_off", 120, 200);
            }
            s.Add(rm, "Gimmic_Up" + pre[k] + "Floor", 320, 560, "bg_floor", 200, 120);
            hint[k] = s.Add(s.Zoom("Up" + pre[k] + "Floor"), pre[k] + "FloorHint", 0, 150, "up_st_24_hint", 0);
            bgHint[k] = s.Add(rm, pre[k] + "BgFloorHint", 320, 560, "bg_st_24_hint", 0);
            // Both floor hints start transparent. Lighting both candles of a room raises them to
            // 1.
            hint[k].color = bgHint[k].color = new Color(1f, 1f, 1f, 0f);
            // Each room gets its own one-element shadow array, so the cave and the ajit darken
            // separately.
            Set(g, k == 0 ? "shadow" : "ajitShadow", new[] { s.Add(rm, pre[k] + "Shadow", 320, 480, "bg_shadow", 0) });
        }
        Set(g, "floorHint", hint); Set(g, "bgFloorHint", bgHint);
        // The Fact expects the cave shadow at 0.5 alpha after one candle and at 0 after both.
        Set(g, "alphaValue", new[] { 127.5f, 0f });
    }

    [Fact]
    public void Stage24CandlesLitAndUpDownOrderClear()
    {
        Play<Stage24>(24, St24);
        Take("ZoomRoomCandle", "ItemRoomCandle", "up_st_24_items", St(0));
        Assert.False(Active("BgRoomCandle"));
        Tap("BgCave");
        // Tapping the cave in room 0 moves to stage state 3, the cave room built above.
        Assert.Equal(3, s.Btn.p_stageState);

        // a candle stays unlit without the room candle selected; two lit candles show the floor hint
        Tap("Gimmic_UpLeftCandle");
        Assert.Equal(Common(12), Said);
        // Tapping the candle without the room candle selected must leave it unlit.
        Tap("LeftCandle");
        Assert.Equal("up_5_candle_off", Sprite("LeftCandle"));
        Use("up_st_24_items");
        // Taps that light a candle wait one second so the light and shadow changes can finish.
        Tap("LeftCandle", 1f);
        Assert.Equal("up_5_candle", Sprite("LeftCandle"));
        Assert.Equal(0.5f, Alpha("Shadow"));
        Tap("BtnClose");
        Tap("Gimmic_UpRightCandle");
        // The right candle lights without a second Use, since the room candle is still held and
        // selected.
        Tap("RightCandle", 1f);
        Assert.Equal(0f, Alpha("Shadow"));
        Assert.Equal(1f, Alpha("FloorHint"));
        Tap("BtnClose");
        Tap("Gimmic_UpFloor");
        Assert.Equal(St(1), Said);
        Tap("BtnClose");

        Tap("BtnReturn");
        Tap("GoToAjit");
        // The room-1 way to the ajit gives state 9, and GoToPrison later goes back to state 0,
        // where the lamp is.
        Assert.Equal(9, s.Btn.p_stageState);
        foreach (string side in new[] { "Left", "Right" })
        {
            Tap("Gimmic_UpAjit" + side + "Candle");
            Assert.Equal(Common(21), Said);
            Tap("Ajit" + side + "Candle", 1f);
            Tap("BtnClose");
        }
        // The room candle is used up once the ajit's candles are lit.
        Assert.DoesNotContain("up_st_24_items", Held());
        Assert.Equal(1f, Alpha("AjitBgFloorHint"));
        Tap("Gimmic_UpAjitFloor");
        Assert.Equal(St(1), Said);
        Tap("BtnClose");
        Tap("BtnReturn");
        Tap("GoToPrison");
        Assert.Equal(0, s.Btn.p_stageState);

        LampKey(() =>
        {
            // a wrong order is refused and starts over
            for (int i = 0; i < 5; i++) Tap("UpDownBtn" + i, 0.05f);
            Assert.Equal(Common(24), Said);
            // After the refusal, Common(29) is said again, and the key must be tapped again to
            // reopen the code zoom.
            Engine.Run(1f);
            Assert.Equal(Common(29), Said);
            Tap("BtnClose");
            Tap("ZoomLampKey");
            Assert.True(Open("UpLampKey"));
            Assert.False(Cleared);
            foreach (int i in new[] { 3, 1, 4, 0, 2 }) Tap("UpDownBtn" + i, 0.05f);
            // Once the order is correct, the buttons stop taking taps.
            Assert.False(On("UpDownBtn0"));
        });
    }

    // room 0: lamp (letter tenkey), banana, floor (zoom with four letter tiles and their colours); swipe on
    static void St25(StageScene s)
    {
        var r = s.Rooms[0];
        var g = s.Game;
        // The letter face gives up buttons only, and the answer {1, 2, 0} is dialled in the last
        // step.
        Lamp(s, 3, new[] { 1, 2, 0 }, "alphabet_0", true);
        Set(g, "zoomBanana", s.Add(r, "ZoomBanana", 480, 760, "bg_st_25_banana", 120, 120));
        Set(g, "bgBanana", s.Add(s.Rooms[1], "BgBanana", 320, 800, "bg_st_25_banana", 0));
        // The banana's view target is 400 wide, which leaves room for the 150-unit swipes on
        // either side of its centre.
        View(s, 0, "up_st_25_items_01", "ItemBanana", 400);
        // The peeled banana is registered as item 1 with its own view, so it shows up once the
        // peel swaps it into the box.
        Set(g, "itemBanana", s.Item(1, "up_st_25_items_02", s.ItemView("up_st_25_items_02")));
        s.Add(r, "Gimmic_UpFloor", 320, 560, "bg_floor", 200, 120);
        var floor = s.Zoom("UpFloor");
        tk2dSprite[] letters = new tk2dSprite[4], colours = new tk2dSprite[4];
        for (int i = 0; i < 4; i++)
        {
            // The four floor letters start at "st_25_font_01", which the Fact shows is value 0.
            letters[i] = s.Add(floor, "FloorTenkeyAlphabet" + i, -150 + 100 * i, 200, "st_25_font_01", 80, 80);
            colours[i] = s.Add(floor, "FloorTenkeyColor" + i, -150 + 100 * i, 100, "up_st_25_floor", 0);
            colours[i].color = new Color(1f, 1f, 1f, 0f);
        }
        Set(g, "floorTenkeyAlphabet", letters); Set(g, "floorTenkeyColor", colours);
        // judgeRange is the swipe threshold. Its negative value lets a leftward swipe pass, and a
        // rightward one is refused.
        Set(g, "answer", new[] { 2, 0, 5, 1 });
        Set(g, "judgeRange", -100f);
        // Swipe input starts on and is expected off after the peel.
        s.Player.p_スワイプを使うか = PlayerAction.isUseSwipe.使用する;
    }

    [Fact]
    public void Stage25BananaFloorAndLetterCodeClearThenTheEnding()
    {
        Play<Stage25>(25, St25);
        const string banana = "up_st_25_items_01", peeled = "up_st_25_items_02";
        Take("ZoomBanana", "ItemBanana", banana, St(0));
        Assert.False(Active("BgBanana"));

        // reopened from the item box; a right swipe is refused, a left one peels it
        Use(banana);
        // "UseItem1" reopens the held banana's view from the item box.
        Tap("UseItem1");
        Assert.True(Open("Item_" + banana));
        Vector2 p = Engine.ScreenPoint(s.Find("ItemBanana")), d = new Vector2(150, 0);
        // p - d to p + d is a rightward swipe across the banana, which must leave it unpeeled.
        Engine.Swipe(p - d, p + d);
        Engine.Run(0.5f);
        Assert.Equal(new[] { banana, "-", "-", "-" }, Held());
        Engine.Swipe(p + d, p - d);
        Engine.Run(0.5f);
        // The peeled banana takes the same slot 0.
        Assert.Equal(new[] { peeled, "-", "-", "-" }, Held());
        Assert.True(Open("Item_" + peeled));
        Assert.Equal(St(1), Said);
        Assert.Equal(PlayerAction.isUseSwipe.使用しない, s.Player.p_スワイプを使うか);
        Tap("BtnClose2");

        // floor letters run 0..5 (the sixth tap comes back); the answer shows the coloured floor
        Tap("Gimmic_UpFloor");
        Assert.Equal(St(2), Said);
        // Each pair is (letter, taps). The letters cycle through six values, so 2, 6, 5 and 1 taps
        // give 2, 0, 5 and 1, the answer.
        foreach (var (i, n) in new[] { (0, 2), (1, 6), (2, 5), (3, 1) })
            for (int t = 0; t < n; t++) Tap("FloorTenkeyAlphabet" + i, 0.05f);
        // Six taps on letter 1 wrap it back to value 0, shown as font_01. The sprite number is one
        // more than the value, so letter 2 shows font_06 for 5.
        Assert.Equal("st_25_font_01", Sprite("FloorTenkeyAlphabet1"));
        Assert.Equal("st_25_font_06", Sprite("FloorTenkeyAlphabet2"));
        // The match is acted on after a short wait: the St(3) line, the coloured tiles and the
        // letter taps switched off.
        Engine.Run(1f);
        Assert.Equal(St(3), Said);
        Assert.Equal(1f, Alpha("FloorTenkeyColor0"));
        Assert.False(On("FloorTenkeyAlphabet0"));
        Tap("BtnClose");

        // The lamp code {1, 2, 0} for stage 25. LampKey's Done runs before the ending loads.
        LampKey(() => Dial(1, 2, 0));
        Assert.Equal("st25", Application.loadedLevelName);
        // The switch to "ED" comes only after a delay, so the level is still st25 right after the
        // clear and changes within 3.5 seconds.
        Engine.Run(3.5f);
        Assert.Equal("ED", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("EndingRoot"));
        NoErrors();
    }
}
