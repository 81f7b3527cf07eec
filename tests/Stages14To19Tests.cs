/*
 * Plays stages 14 to 19 to their clears through taps, each on a scene from SceneBuilder that a
 * StageNObjects method fills with that stage's sprites. Play sets startRoom to 1 before the
 * stage's own builder runs and then checks that the stage starts in room 1. The R, Z, Off, Gone,
 * View and Letters helpers place sprites on grids, switch colliders and renderers, build item
 * views and wire a letter tenkey into the stage's private fields through Set. Each test then runs
 * the opening conversation and walks the puzzle, checking the said text, held items, sprites and
 * the saved clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static SceneBuilder;

// Stages 14-19, each played from its scene's start to its clear through PlayerAction taps.
// Each stage's own objects sit in room 1 (startRoom 1), its zooms and item views on the common holders.
public class Stages14To19Tests : StageTest
{
    void Play<T>(int n, Action<StageScene> own) where T : GameManager
    {
        Load<T>(n, x => { Set(x.Game, "startRoom", 1); own(x); });
        Assert.Equal(1, s.Btn.p_stageState);
    }

    /// <summary>
    /// Repeats a tap, for inputs given as a count of taps, such as letter codes, and for the double
    /// tap on an item box that opens its item view.
    /// </summary>
    void Taps(string name, int times)
    {
        for (int i = 0; i < times; i++) Tap(name);
    }

    /// <summary>
    /// Opens a zoom, checks the text it shows, takes the item and checks which sprite now sits in
    /// the given box.
    /// </summary>
    void Take(string zoom, string item, string said, int slot, string sprite)
    {
        Tap(zoom);
        Assert.Equal(said, Said);
        Tap(item);
        Assert.Equal(sprite, Held(slot));
    }

    // scene parts: room 1 spot i, zoom/item-view spot i (w 0: no collider), editor states, item views, letter tenkey
    static tk2dSprite R(StageScene x, int i, string name, string sprite, float w = 100)
    {
        // Four spots per row, 120 apart from x 150, with rows 130 apart upward from y 450; for
        // example, spot 5 is at (270, 580).
        return x.Add(x.Rooms[1], name, 150 + 120 * (i % 4), 450 + 130 * (i / 4), sprite, w, w);
    }
    static tk2dSprite Z(StageScene x, GameObject p, int i, string name, string sprite = "up_btn", float w = 90)
    {
        // Five spots per row relative to p, 110 apart from x −240, with rows 110 apart downward
        // from y 250; spot 11 is at (−130, 30) and spot 7 at (−20, 140).
        return x.Add(p, name, -240 + 110 * (i % 5), 250 - 110 * (i / 5), sprite, w, w);
    }
    static tk2dSprite Off(tk2dSprite sp, bool hide = false)
    {
        // Off keeps the sprite visible unless hide is set, but leaves it untappable until the
        // stage enables its collider.
        sp.GetComponent<Collider>().enabled = false;
        sp.GetComponent<Renderer>().enabled = !hide;
        return sp;
    }
    static tk2dSprite Gone(tk2dSprite sp) { sp.gameObject.SetActive(false); return sp; }
    static GameObject View(StageScene x, string sprite, int n, string target = null)
    {
        // With n ≥ 0, item n is placed in the view; a target with the same sprite sits at spot 7
        // to take taps. An n of −1 gives a view with no item of its own.
        var v = x.ItemView(sprite);
        if (n >= 0) x.Item(n, sprite, v);
        if (target != null) Z(x, v, 7, target, sprite);
        return v;
    }
    static void Letters(StageScene x, GameObject p, params int[] answer)
    {
        // Places k up buttons at spots 0 to k−1 and k number sprites at spots 5 onward with width
        // 0, so the numbers take no taps. The down-button array holds k nulls, the tap counts
        // start at 0, and answer is the code to reach.
        int k = answer.Length;
        var up = new tk2dSprite[k];
        var no = new tk2dSprite[k];
        for (int i = 0; i < k; i++) { up[i] = Z(x, p, i, "TenkeyBtnUp" + i); no[i] = Z(x, p, 5 + i, "TenkeyNumber" + i, "alphabet_00", 0); }
        Set(x.Game, "tenkeyUpBtn", up);
        Set(x.Game, "tenkeyDownBtn", new tk2dSprite[k]);
        Set(x.Game, "tenkeyNumber", no);
        Set(x.Game, "tapTenkeyCount", new int[k]);
        Set(x.Game, "tenkeyAnswer", answer);
    }

    static void Stage14Objects(StageScene x)
    {
        var box = x.Zoom("UpMarketBox");
        // Code 2, 0, 1: two taps on button 0, none on button 1, one on button 2.
        Letters(x, box, 2, 0, 1);
        // The cover stays untappable until the code is right, as the Miss below checks.
        var cover = Off(Z(x, box, 11, "OpenMarketBox", "up_7_box_01"));
        View(x, "up_st_14_cloth", 2, "ItemCloth");
        // The handle view holds item 0 with a SetSowrd target, and the blade view holds item 1
        // with SetHandle; item 3 is the joined sword, which has no target.
        Z(x, View(x, "up_st_14_sword_02", 0, "ItemSowrdHandle"), 8, "SetSowrd");
        Z(x, View(x, "up_st_14_sword_01", 1, "ItemSowrd"), 8, "SetHandle");
        View(x, "items_st_14_sword", 3);
        var g = x.Game;
        Set(g, "tenkeyBoxCover", cover);
        Set(g, "coverCollider", cover.gameObject);
        // Hidden and untappable until the box opens.
        Set(g, "zoomSowrd", Off(Z(x, box, 12, "ZoomSowrd", "up_st_14_statue_sword"), true));
        Set(g, "bgMarketBox", R(x, 0, "Gimmic_UpMarketBox", "bg_7_box_01"));
        Set(g, "zoomCloth", R(x, 1, "ZoomCloth", "bg_st_14_cloth"));
        Set(g, "bgCloth", R(x, 2, "BgCloth", "bg_st_14_cloth_desk", 0));
        Set(g, "bgFlowTea", R(x, 3, "FlowTea", "bg_st_14_tea"));
        Set(g, "zoomHandle", R(x, 4, "ZoomSowrdHandle", "bg_st_14_sword_02"));
        Set(g, "bgTheifA", R(x, 5, "Character_ThiefA", "bg_thief_a"));
    }

    [Fact]
    public void Stage14ClothTeaLetterCodeSwordAndThiefConversationToItsEnd()
    {
        Play<Stage14>(14, Stage14Objects);
        Opening(false);

        // without the sword the thief only speaks
        Tap("Character_ThiefA");
        Assert.Equal(St(4), Said);
        Tap("WordsClose");
        Assert.True(Active("Character_ThiefA"));

        // the cloth wipes the spilt tea away
        Take("ZoomCloth", "ItemCloth", St(0), 1, "up_st_14_cloth");
        Assert.False(Active("BgCloth"));
        // One tap selects the cloth; a tap on the tea then uses it, and after the half second the
        // tea is gone and the cloth is spent.
        Tap("UseItem1");
        Tap("FlowTea");
        Engine.Run(0.5f);
        Assert.False(Active("FlowTea"));
        Assert.Equal("-", Held(1));

        // handle; a wrong letter code leaves the box shut, the right one opens it; the blade
        Take("ZoomSowrdHandle", "ItemSowrdHandle", St(2), 1, "up_st_14_sword_02");
        Tap("Gimmic_UpMarketBox");
        Assert.Equal(Common(9), Said);
        // Two taps on button 0 set the first letter, but with the third letter still at 0 the
        // cover takes no tap.
        Taps("TenkeyBtnUp0", 2);
        Miss("OpenMarketBox");
        Assert.Equal("up_7_box_01", Sprite("OpenMarketBox"));
        // One tap on button 2 completes 2, 0, 1: its number shows the next letter sprite, and the
        // box's unlock text appears.
        Tap("TenkeyBtnUp2");
        Assert.Equal("alphabet_01", Sprite("TenkeyNumber2"));
        Assert.Equal(Common(23), Said);
        Tap("OpenMarketBox");
        Assert.Equal("up_7_box_02", Sprite("OpenMarketBox"));
        Assert.Equal("bg_7_box_02", Sprite("Gimmic_UpMarketBox"));
        Take("ZoomSowrd", "ItemSowrd", St(1), 2, "up_st_14_sword_01");
        Tap("BtnClose");

        // the handle's view takes the blade, not itself: the sword
        Taps("UseItem1", 2);
        // Two taps on box 1 open the handle's view; tapping SetSowrd with the handle itself
        // selected changes nothing.
        Tap("SetSowrd");
        Assert.Equal("up_st_14_sword_02", Held(1));
        // With the blade selected, the join puts the sword in box 1 and empties box 2.
        Tap("UseItem2");
        Tap("SetSowrd");
        Assert.Equal(new[] { "items_st_14_sword", "-" }, new[] { Held(1), Held(2) });
        Assert.Equal(St(3), Said);
        Tap("BtnClose2");

        // the sword beats the thief; conversation 1 (longer than 0) runs to its end, then WordsClose clears
        Assert.NotEqual(Conv(0).Length, Conv(1).Length);
        Tap("UseItem1");
        Tap("Character_ThiefA");
        Assert.False(Active("Character_ThiefA"));
        var lines = new List<string> { Said };
        // Advances at most nine times, stopping once WordsAdbance goes inactive; the collected
        // lines must equal conversation 1, and the clear waits for WordsClose.
        for (int i = 0; i < 9 && Active("WordsAdbance"); i++) { Tap("WordsAdbance"); lines.Add(Said); }
        Assert.Equal(Conv(1), lines);
        Assert.False(Cleared);
        Tap("WordsClose");
        Done();
    }

    static void Stage15Objects(StageScene x)
    {
        var box = x.Zoom("UpRightBox");
        var set = new tk2dSprite[3];
        var btn = new tk2dSprite[3];
        for (int i = 0; i < 3; i++)
        {
            // The hollows start hidden, and the buttons start hidden and untappable until all
            // three pearls are set.
            set[i] = Z(x, box, i, "SetPearl" + i, "up_st_15_pearl");
            set[i].GetComponent<Renderer>().enabled = false;
            btn[i] = Off(Z(x, box, 5 + i, "PearlBtn" + i, "up_st_15_btn"), true);
        }
        var cover = Off(Z(x, box, 11, "RightBoxCover", "up_5_box_01"));
        // The necklace view holds item 0 and, as items 1 to 3, the three pearls the cut produces.
        var neck = View(x, "up_st_15_iteme_01", 0, "ItemNeklace");
        for (int i = 1; i <= 3; i++) x.Item(i, "up_st_15_iteme_0" + (i + 1), neck);
        View(x, "up_smallKinfe", 5, "ItemSmallKinfe");
        View(x, "up_knife", 4, "ItemKinfe");
        var g = x.Game;
        Set(g, "setPear", set);
        Set(g, "pearlBtn", btn);
        Set(g, "coverCollider", cover.gameObject);
        Set(g, "onCoverHint", Z(x, box, 13, "CoverHint", "up_st_15_hint", 0));
        Set(g, "zoomKinfe", Gone(Z(x, box, 12, "ZoomKinfe", "up_5_knife")));
        // Five presses in order: 2, 0, 1, 1, 0.
        Set(g, "answer", new[] { 2, 0, 1, 1, 0 });
        Set(g, "zoomSamllKinfe", R(x, 0, "ZoomSmallKinfe", "bg_small_knife"));
        Set(g, "bgSamllKinfe", R(x, 1, "BgSmallKinfe", "bg_small_knife_shelf", 0));
        Set(g, "zoomNeklace", R(x, 2, "ZoomNeklace", "bg_st_15_neklace"));
        // bgCaveBox lists the left box first, and only the right box has a collider.
        Set(g, "bgCaveBox", new[] { R(x, 4, "BgCaveLeftBox", "bg_5_box_01", 0), R(x, 3, "Gimmic_UpRightBox", "bg_5_box_01") });
        R(x, 5, "Character_ThiefB", "bg_thief_b");
    }

    [Fact]
    public void Stage15PearlsFromTheNecklaceFiveButtonCodeAndKnifeForTheThief()
    {
        Play<Stage15>(15, Stage15Objects);
        Opening(true);

        // the small knife cuts the necklace into three pearls
        Take("ZoomSmallKinfe", "ItemSmallKinfe", St(1), 1, "up_smallKinfe");
        Assert.False(Active("BgSmallKinfe"));
        Take("ZoomNeklace", "ItemNeklace", St(0), 2, "up_st_15_iteme_01");
        // Two taps on box 2 open the necklace's view, box 1 selects the small knife, and a tap on
        // the necklace cuts it: the knife is spent and the pearls fill boxes 1 to 3.
        Taps("UseItem2", 2);
        Tap("UseItem1");
        Tap("ItemNeklace");
        Assert.Equal(new[] { "up_st_15_iteme_02", "up_st_15_iteme_03", "up_st_15_iteme_04" }, new[] { Held(1), Held(2), Held(3) });

        // each pearl fits its own hollow only; three set show the buttons
        Tap("Gimmic_UpRightBox");
        Assert.Equal(Common(11), Said);
        // Hollow 1 refuses the pearl in box 1, which stays held and selected and then fits hollow
        // 0.
        Tap("UseItem1");
        Tap("SetPearl1");
        Assert.Equal("up_st_15_iteme_02", Held(1));
        Tap("SetPearl0");
        Tap("UseItem2");
        Tap("SetPearl1");
        Tap("UseItem3");
        Tap("SetPearl2");
        Assert.Equal(new[] { true, true, true }, new[] { On("PearlBtn0"), On("PearlBtn1"), On("PearlBtn2") });

        // a wrong order shows the miss text and starts over; the right one opens the box
        Taps("PearlBtn0", 5);
        Assert.Equal(Common(24), Said);
        Engine.Run(0.5f);
        Assert.False(On("RightBoxCover"));
        foreach (int b in new[] { 2, 0, 1, 1, 0 }) Tap("PearlBtn" + b);
        Assert.Equal(Common(23), Said);
        Tap("RightBoxCover");
        Assert.Equal(new[] { "up_5_box_03", "bg_5_box_02" }, new[] { Sprite("RightBoxCover"), Sprite("Gimmic_UpRightBox") });
        Assert.False(Active("CoverHint"));
        Take("ZoomKinfe", "ItemKinfe", St(3), 1, "up_knife");
        Tap("BtnClose");

        // the thief is not beaten without the knife; with it WordsClose clears
        Tap("Character_ThiefB");
        // Without the knife the thief answers with conversation 2; with it selected, conversation
        // 1 runs and WordsClose saves the clear.
        Assert.Equal(Conv(2)[0], Said);
        Tap("WordsClose");
        Assert.False(Cleared);
        Tap("UseItem1");
        Tap("Character_ThiefB");
        Assert.Equal(Conv(1)[0], Said);
        Tap("WordsClose");
        Done();
    }

    static void Stage16Objects(StageScene x)
    {
        var box = x.Zoom("UpRightBox");
        var keys = x.Zoom("UpTenkey");
        var btn = new tk2dSprite[10];
        // Ten digit buttons, 0 to 9, on the tenkey zoom, five per row.
        for (int i = 0; i < 10; i++) btn[i] = Z(x, keys, i, "RightBoxBtn" + i);
        View(x, "up_st_5_key", 2, "ItemKey");
        var g = x.Game;
        Set(g, "tenkeyBtn", btn);
        // The tenkey opener sits inside the box zoom at spot 0.
        Set(g, "tenkeyCollider", Z(x, box, 0, "Gimmic_UpTenkey", "up_st_16_tenkey").gameObject);
        Set(g, "coverCollider", Off(Z(x, box, 11, "RightBoxCover", "up_5_box_01")).gameObject);
        Set(g, "zoomKey", Gone(Z(x, box, 12, "ZoomKey", "up_5_key")));
        Set(g, "answer", new[] { 3, 1, 4, 1 });
        Set(g, "bgCaveBox", new[] { R(x, 2, "BgCaveLeftBox", "bg_5_box_01", 0), R(x, 0, "Gimmic_UpRightBox", "bg_5_box_01") });
        R(x, 1, "DoorKey0", "bg_door");
    }

    [Fact]
    public void Stage16RightBoxCodeStartsOverAfterAMissAndTheKeyOpensTheDoor()
    {
        Play<Stage16>(16, Stage16Objects);
        Opening(false);

        // a wrong code shows the miss text and resets; the right code then counts from its first digit
        Tap("Gimmic_UpRightBox");
        Assert.Equal(Common(11), Said);
        Tap("Gimmic_UpTenkey");
        Assert.Equal(Common(27), Said);
        // 3, 1, 4, 2 differs only in the last digit. The miss text shows, and after 0.5 s the
        // tenkey prompt returns with the count reset, so 3, 1, 4, 1 from its first digit opens the
        // box and switches the tenkey's collider off.
        foreach (int d in new[] { 3, 1, 4, 2 }) Tap("RightBoxBtn" + d);
        Assert.Equal(Common(24), Said);
        Engine.Run(0.5f);
        Assert.Equal(Common(27), Said);
        Assert.False(On("RightBoxCover"));
        foreach (int d in new[] { 3, 1, 4, 1 }) Tap("RightBoxBtn" + d);
        Assert.Equal(Common(23), Said);
        Assert.False(On("Gimmic_UpTenkey"));

        // back to the box: open it, take the key
        Tap("BtnClose");
        Tap("RightBoxCover");
        Assert.Equal(new[] { "up_5_box_03", "bg_5_box_02" }, new[] { Sprite("RightBoxCover"), Sprite("Gimmic_UpRightBox") });
        Take("ZoomKey", "ItemKey", Common(26), 1, "up_st_5_key");
        Tap("BtnClose");

        // the door opens only with the key selected
        Tap("DoorKey0");
        Assert.False(Cleared);
        Tap("UseItem1");
        Tap("DoorKey0");
        Done();
        Assert.False(Active("DoorKey0"));
    }

    static void Stage17Objects(StageScene x)
    {
        var box = x.Zoom("UpAjitLeftBox");
        // Code 1, 3, 0, 2.
        Letters(x, box, 1, 3, 0, 2);
        View(x, "up_smallKinfe", 0, "ItemKinfe");
        View(x, "up_apple_01", 1, "ItemApple");
        View(x, "up_st_5_key", 2, "ItemKey");
        var g = x.Game;
        // The stage changes this sprite when the apple is cut, and the test reads it back.
        Set(g, "itemApple", x.Find("ItemApple").GetComponent<tk2dSprite>());
        Set(g, "boxCover", Off(Z(x, box, 11, "AjitLeftBoxCover", "up_5_box_01")));
        Set(g, "zoomKey", Gone(Z(x, box, 12, "ZoomKey", "up_5_key")));
        Set(g, "zoomKinfe", R(x, 0, "ZoomKinfe", "bg_small_knife"));
        Set(g, "zoomApple", R(x, 1, "ZoomApple", "bg_apple"));
        Set(g, "bgApple", R(x, 2, "BgApple", "bg_apple_basket", 0));
        Set(g, "bgAjitBox", new[] { R(x, 3, "Gimmic_UpAjitLeftBox", "bg_11_box_01") });
        R(x, 4, "DoorKey0", "bg_door");
    }

    [Fact]
    public void Stage17KnifeOnTheAppleLetterCodeAndKeyOnTheDoor()
    {
        Play<Stage17>(17, Stage17Objects);
        Opening(true);

        // the apple is cut by the knife, not by itself
        Take("ZoomKinfe", "ItemKinfe", St(1), 1, "up_smallKinfe");
        Take("ZoomApple", "ItemApple", St(0), 2, "up_apple_01");
        Assert.False(Active("BgApple"));
        // Two taps on box 2 open the apple's view; the apple used on itself leaves it whole.
        Taps("UseItem2", 2);
        Tap("ItemApple");
        Assert.Equal("up_apple_01", Sprite("ItemApple"));
        // The knife cuts it: box 1 empties, and the apple's sprite changes both in box 2 and in
        // the view.
        Tap("UseItem1");
        Tap("ItemApple");
        Assert.Equal(new[] { "-", "up_apple_02", "up_apple_02" }, new[] { Held(1), Held(2), Sprite("ItemApple") });
        Assert.Equal(St(2), Said);
        Tap("BtnClose2");

        // a wrong letter code leaves the box shut; the right one opens it; the key
        Tap("Gimmic_UpAjitLeftBox");
        Assert.Equal(Common(20), Said);
        // Three taps on button 1 give 3 and one tap on button 0 gives 1; with button 3 still at 0,
        // the code is short.
        Taps("TenkeyBtnUp1", 3);
        Tap("TenkeyBtnUp0");
        Miss("AjitLeftBoxCover");
        Assert.Equal("up_5_box_01", Sprite("AjitLeftBoxCover"));
        // Two taps on button 3 complete 1, 3, 0, 2.
        Taps("TenkeyBtnUp3", 2);
        Assert.Equal(Common(23), Said);
        Tap("AjitLeftBoxCover");
        Assert.Equal(new[] { "up_5_box_03", "bg_11_box_02" }, new[] { Sprite("AjitLeftBoxCover"), Sprite("Gimmic_UpAjitLeftBox") });
        Take("ZoomKey", "ItemKey", Common(26), 1, "up_st_5_key");
        Tap("BtnClose");

        // the apple does not open the door; the key does
        Tap("UseItem2");
        Tap("DoorKey0");
        Assert.False(Cleared);
        Tap("UseItem1");
        Tap("DoorKey0");
        Done();
    }

    static void Stage18Objects(StageScene x)
    {
        var leaf = x.Zoom("UpLeaf");
        // Both leaf halves live in the leaf zoom as items 0 and 1, so one tap on GetLeaf takes
        // both.
        x.Item(0, "up_leaf_01", leaf);
        x.Item(1, "up_leaf_02", leaf);
        var box = x.Zoom("UpAjitLeftBox");
        Letters(x, box, 2, 1, 0);
        // The half views hold no item of their own; the top half's target joins the halves into
        // item 2.
        View(x, "up_leaf_01", -1, "ItemLeafTop");
        View(x, "up_leaf_02", -1, "ItemLeafBottom");
        View(x, "items_leaf_02", 2);
        View(x, "up_st_4_gem_1", 3, "ItemJewel");
        View(x, "up_sword", 4, "ItemSowrd");
        var g = x.Game;
        Set(g, "bgLeaf", Z(x, leaf, 7, "GetLeaf", "up_leaf"));
        Set(g, "boxCover", Off(Z(x, box, 11, "AjitLeftBoxCover", "up_5_box_01")));
        Set(g, "zoomSowrd", Gone(Z(x, box, 12, "ZoomSowrd", "up_st_18_sword")));
        Set(g, "zoomJewel", R(x, 1, "ZoomJewel", "bg_gem"));
        Set(g, "bgJewel", R(x, 2, "BgJewel", "bg_gem_stand", 0));
        Set(g, "bgAjitBox", new[] { R(x, 3, "Gimmic_UpAjitLeftBox", "bg_11_box_01") });
        R(x, 0, "Gimmic_UpLeaf", "bg_leaf");
        R(x, 4, "Character_Unknown", "bg_unknown");
    }

    [Fact]
    public void Stage18LeavesJoinedLetterCodeAndOnlyTheSwordBeatsTheStranger()
    {
        Play<Stage18>(18, Stage18Objects);
        // int.MaxValue puts the ring's line past the conversation's end, so the ring never opens.
        Opening(true, int.MaxValue);

        // both leaf halves at once; the top half takes the bottom one, not itself
        Tap("Gimmic_UpLeaf");
        Assert.Equal(St(0), Said);
        Tap("GetLeaf");
        Assert.Equal(new[] { "up_leaf_01", "up_leaf_02" }, new[] { Held(1), Held(2) });
        // The top half used on itself changes nothing; with the bottom half selected, the halves
        // join into box 1 and box 2 empties.
        Taps("UseItem1", 2);
        Tap("ItemLeafTop");
        Assert.Equal("up_leaf_01", Held(1));
        Tap("UseItem2");
        Tap("ItemLeafTop");
        Assert.Equal(new[] { "items_leaf_02", "-" }, new[] { Held(1), Held(2) });
        Assert.Equal(St(1), Said);
        Tap("BtnClose2");

        // the jewel is taken as the jewel and does not beat the stranger
        Take("ZoomJewel", "ItemJewel", St(0), 2, "up_st_4_gem_1");
        Tap("UseItem2");
        Tap("Character_Unknown");
        Assert.Equal(Conv(1)[0], Said);
        Assert.False(Cleared);
        Tap("WordsClose");

        // a wrong letter code leaves the box shut; the right one opens it; the sword is taken as the sword
        Tap("Gimmic_UpAjitLeftBox");
        Assert.Equal(Common(20), Said);
        // Two taps on button 0 give 2; buttons 1 and 2 still need 1 and 0, so the cover refuses
        // until one tap on button 1 completes 2, 1, 0.
        Taps("TenkeyBtnUp0", 2);
        Miss("AjitLeftBoxCover");
        Assert.Equal("up_5_box_01", Sprite("AjitLeftBoxCover"));
        Tap("TenkeyBtnUp1");
        Assert.Equal(Common(23), Said);
        Tap("AjitLeftBoxCover");
        Assert.Equal(new[] { "up_5_box_03", "bg_11_box_02" }, new[] { Sprite("AjitLeftBoxCover"), Sprite("Gimmic_UpAjitLeftBox") });
        // The sword fills box 3, and the jewel stays in box 2.
        Take("ZoomSowrd", "ItemSowrd", St(2), 3, "up_sword");
        Assert.Equal("up_st_4_gem_1", Held(2));
        Tap("BtnClose");

        Tap("UseItem3");
        Tap("Character_Unknown");
        Done();
    }

    static void Stage19Objects(StageScene x)
    {
        var box = x.Zoom("UpAjitLeftBox");
        var btn = new tk2dSprite[4];
        var lamp = new tk2dSprite[4];
        // Four colour buttons in the box zoom, and four lamps in room 1 from spot 4 without
        // colliders.
        for (int i = 0; i < 4; i++) { btn[i] = Z(x, box, i, "ColorBtn" + i); lamp[i] = R(x, 4 + i, "ColorLamp" + i, "bg_st_19_lamp", 0); }
        View(x, "up_cane", 1, "ItemStick");
        var g = x.Game;
        var level = new float[8];
        // Eight levels, 0, 30, … 210, on each channel, so a button's colour cycles through eight
        // steps.
        for (int i = 0; i < 8; i++) level[i] = 30 * i;
        Set(g, "color_R", level);
        Set(g, "color_G", level);
        Set(g, "color_B", level);
        Set(g, "colorBtn", btn);
        Set(g, "bgColorBtn", lamp);
        Set(g, "tapCount", new int[4]);
        // Code 3, 0, 5, 1, as a tap count for each button.
        Set(g, "answer", new[] { 3, 0, 5, 1 });
        Set(g, "boxCover", Off(Z(x, box, 11, "AjitLeftBoxCover", "up_5_box_01")));
        Set(g, "coverHint", Z(x, box, 13, "CoverHint", "up_st_19_hint", 0));
        Set(g, "zoomStick", Gone(Z(x, box, 12, "ZoomStick", "up_st_19_cane")));
        Set(g, "bgAjitBox", new[] { R(x, 0, "Gimmic_UpAjitLeftBox", "bg_11_box_01") });
        R(x, 1, "Character_Jaffer", "bg_jaffer");
    }

    [Fact]
    public void Stage19EightColourButtonsAndTheCaneForJaffer()
    {
        Play<Stage19>(19, Stage19Objects);
        Opening(true, 1);

        // eight taps bring a button round to its first colour; a wrong set of colours leaves the box shut
        Tap("Gimmic_UpAjitLeftBox");
        Assert.Equal(Common(20), Said);
        // Eight taps on button 1 bring it back round to level 0, which matches its 0 in the code.
        Taps("ColorBtn1", 8);
        Assert.Equal(0f, s.Find("ColorBtn1").GetComponent<tk2dSprite>().color.r);
        Taps("ColorBtn0", 3);
        Taps("ColorBtn2", 5);
        // Five taps on button 2 put its lamp at level 5 × 30 = 150, so red is 150 / 255.
        Assert.Equal(150 / 255f, s.Find("ColorLamp2").GetComponent<tk2dSprite>().color.r, 4);
        // Button 3 is still at 0, so the cover stays locked until one tap on it completes the
        // code.
        Miss("AjitLeftBoxCover");
        Assert.Equal("up_5_box_01", Sprite("AjitLeftBoxCover"));
        Tap("ColorBtn3");
        Assert.Equal(Common(23), Said);
        Tap("AjitLeftBoxCover");
        Assert.Equal(new[] { "up_5_box_03", "bg_11_box_02" }, new[] { Sprite("AjitLeftBoxCover"), Sprite("Gimmic_UpAjitLeftBox") });
        Assert.False(Active("CoverHint"));
        Take("ZoomStick", "ItemStick", St(1), 1, "up_cane");
        Tap("BtnClose");

        // Jaffer only talks until the cane is used on him
        Tap("Character_Jaffer");
        Assert.Equal(Conv(1)[0], Said);
        Tap("WordsClose");
        Assert.False(Cleared);
        Tap("UseItem1");
        Tap("Character_Jaffer");
        Done();
        // The cane is spent on Jaffer, leaving box 1 empty.
        Assert.Equal("-", Held(1));
    }
}
