/*
 * Plays stages 2 to 7 from load to clear, one test per stage, with a builder method per stage that
 * places that stage's room sprites, zoom views and item views and passes them to F as name and
 * value pairs. The tests drive the stages with taps, selected items and horizontal swipes, and
 * advance engine time wherever a message, reset or animation has to finish before the next
 * assertion. Most tests first try a wrong order or an action without the needed item, so they also
 * check that a failed attempt leaves the puzzle shut and ready for a retry. Swipe and Won are the
 * steps the tests share, and Row, Off, View and Shine are the pieces the builders share.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Stages 2-7 each played from the scene's start to its clear through PlayerAction taps and swipes.
public class Stages2To7Tests : StageTest
{
    /// <summary>
    /// Swipes horizontally through the named object's screen point, half of dx on each side, so a
    /// negative dx goes right to left; with dx 200 at point p the swipe runs from p.x - 100 to p.x
    /// + 100. The 0.3 s of engine time afterwards lets the stage react before the caller asserts.
    /// </summary>
    void Swipe(string name, float dx)
    {
        Vector2 p = Engine.ScreenPoint(s.Find(name));
        Engine.Swipe(p - new Vector2(dx / 2, 0), p + new Vector2(dx / 2, 0));
        Engine.Run(0.3f);
    }

    // the clear is saved and the joint screen shows
    void Won()
    {
        Assert.True(Cleared);
        Assert.True(s.Joint.activeSelf);
    }

    [Fact]
    public void Stage2LaundrySwipeTenkeyBarAndKeyOnTheRock()
    {
        Load<Stage2>(2, Stage2Objects);
        Opening(false, close: "WordsClose");
        Tap("Gimmic_UpLaundry");
        // The leftward swipe leaves the laundry on up_6_faundry_01 with LaundryNo1 still hidden.
        // Only the rightward swipe below turns it to up_6_faundry_02 and activates LaundryNo1,
        // which Stage2Objects starts inactive.
        Swipe("Laundry", -200);
        Assert.Equal("up_6_faundry_01", Sprite("Laundry"));
        Assert.False(Active("LaundryNo1"));
        Swipe("Laundry", 200);
        Assert.Equal("up_6_faundry_02", Sprite("Laundry"));
        Assert.True(Active("LaundryNo1"));
        // Stage2Objects sets p_スワイプを使うか to 使用する, and once the laundry has turned the stage is
        // expected to have set it back to 使用しない.
        Assert.Equal(PlayerAction.isUseSwipe.使用しない, s.Player.p_スワイプを使うか);

        Taps("BtnClose", "BtnRight", "Gimmic_UpMarketBox");
        Assert.Equal(Common(9), Said);
        // The presses match tenkeyAnswer {2, 9, 1} from Stage2Objects: two ups on the first digit
        // and one down on the second, which the code expects to read 9. The box stays off until
        // the single up on the third digit.
        Taps("TenkeyBtnUp0", "TenkeyBtnUp0", "TenkeyBtnDown1");
        Assert.False(On("OpenMarketBox"));
        Tap("TenkeyBtnUp2");
        Assert.Equal(St(5), Said);
        Assert.True(On("OpenMarketBox"));
        Assert.False(On("TenkeyBtnUp0"));
        Taps("OpenMarketBox", "ZoomBar");
        Assert.Equal(St(1), Said);
        Taps("ItemBar", "BtnClose");
        // Slot("up_bar") reads 1 here and 0 once the key is taken below, so reaching the key uses
        // the bar up.
        Assert.Equal(1, Slot("up_bar"));

        // the key on the roof is out of reach without the bar
        Tap("ZoomKey");
        Assert.Equal("高すぎて取れそうにないね...", Said);
        // Item_up_st_2_key is the view that View builds for the key, and it does not open while
        // the bar is not selected.
        Assert.False(Open("Item_up_st_2_key"));
        // Half a second of engine time passes between the refusal and the retry with the bar
        // selected.
        Engine.Run(0.5f);
        Use("up_bar");
        Tap("ZoomKey");
        Assert.Equal(St(2), Said);
        Tap("ItemKey");
        Assert.Equal(0, Slot("up_bar"));
        Taps("BtnLeft", "Gimmic_UpRock");
        Assert.Equal(St(4), Said);
        Use("up_st_2_key");
        Tap("KeyHole");
        // OnRockKey starts with its renderer off in Stage2Objects, so being shown here means the
        // key went into the hole.
        Assert.True(Shown("OnRockKey"));
        Won();
    }

    [Fact]
    public void Stage3PanelOrderOpensTheBoxAndTheKeyClearsIt()
    {
        Load<Stage3>(3, Stage3Objects);
        Opening(true, 0);
        Taps("BtnRight", "Gimmic_UpMarketBox");

        // a wrong order resets the panels
        Taps("PanelBtn0", "PanelBtn1", "PanelBtn2", "PanelBtn3");
        // Tapping all four panels once completes a wrong entry. The refusal shows at once, and
        // after 0.5 s the box's own message is back.
        Assert.Equal(Common(24), Said);
        Engine.Run(0.5f);
        Assert.Equal(Common(9), Said);
        // Every panel has to be on again with its first sprite, so a retry starts from an empty
        // entry.
        Assert.All(Enumerable.Range(0, 4), i => { Assert.True(On("PanelBtn" + i)); Assert.Equal("up_st_3_trout_1", Sprite("PanelBtn" + i)); });
        Assert.False(On("OpenMarketBox"));

        // The tap order 2, 0, 3, 1 is panelAnswer {3, 1, 4, 2} from Stage3Objects with one taken
        // from each entry.
        Taps("PanelBtn2", "PanelBtn0", "PanelBtn3", "PanelBtn1");
        Assert.Equal(St(5), Said);
        Taps("OpenMarketBox", "ZoomKey");
        Assert.Equal(St(2), Said);
        Taps("ItemKey", "BtnClose", "BtnLeft", "Gimmic_UpRock");
        Assert.Equal(St(4), Said);
        Use("up_st_3_key");
        Tap("KeyHole");
        Assert.True(Shown("OnRockKey"));
        Won();
    }

    [Fact]
    public void Stage4GemsInOrderKnifeOnTheChainsAndTheCarpet()
    {
        Load<Stage4>(4, Stage4Objects);
        Opening(false);
        // The gems lie in two rooms: purple in room 1, red and yellow in room 2.
        Tap("ZoomJewelPurple");
        Assert.Equal(St(0), Said);
        Taps("ItemJewelPurple", "BtnRight", "ZoomJewelRed", "ItemJewelRed", "ZoomJewelYellow", "ItemJewelYellow");
        Taps("BtnLeft", "BgCave", "Gimmic_UpLeftBox");
        Assert.Equal(Common(11), Said);

        // a wrong order gives the gems back
        string[] gems = { "up_st_4_gem_3", "up_st_4_gem_1", "up_st_4_gem_2" };
        // Gems 3, 1 and 2 go into SetJewel0, 1 and 2, against the answer gem_1, gem_2, gem_3.
        for (int i = 0; i < 3; i++) { Use(gems[i]); Tap("SetJewel" + i); }
        Assert.Equal("違うみたいだ…", Said);
        // The first placed gem is still shown straight after the refusal. Only after 0.5 s are the
        // holes empty again and all three gems back in the slots.
        Assert.True(Shown("SetJewel0"));
        Engine.Run(0.5f);
        Assert.All(gems, g => Assert.True(Slot(g) > 0));
        Assert.False(Shown("SetJewel0"));
        Assert.False(On("BoxCover"));

        // Gem i + 1 into SetJewel i follows the answer array exactly.
        for (int i = 0; i < 3; i++) { Use("up_st_4_gem_" + (i + 1)); Tap("SetJewel" + i); }
        Assert.Equal(St(2), Said);
        Taps("BoxCover", "ZoomKinfe");
        Assert.Equal(St(1), Said);
        Taps("ItemKinfe", "BtnClose", "Gimmic_UpCarpet");
        Use("up_knife");
        // Only Chain0 is tapped, yet after 1 s Chain1 is inactive too. The carpet, built with its
        // collider off, is tapped next to clear.
        Tap("Chain0");
        Engine.Run(1f);
        Assert.False(Active("Chain1"));
        Tap("Carpet");
        Won();
    }

    [Fact]
    public void Stage5AnnouncementPickaxeColourCodeAndTheDoor()
    {
        Load<Stage5>(5, Stage5Objects);
        // The words box is not active straight after load, before any tap.
        Assert.False(s.Serif.words.activeSelf);
        // Engine.Tap reports a hit on Gimmic_UpRock, yet UpRock stays closed before CloseAnnounce
        // is tapped. The opening only follows once that tap has had half a second to finish.
        Assert.True(Engine.Tap(s.Find("Gimmic_UpRock")));
        Engine.Run(0.5f);
        Assert.False(Open("UpRock"));
        Tap("CloseAnnounce");
        Engine.Run(0.5f);
        Opening(true);

        Taps("BtnRight", "ZoomPickel");
        Assert.Equal(St(0), Said);
        Taps("ItemPickel", "BtnLeft", "Gimmic_UpRock");
        Assert.Equal(St(2), Said);
        Use("up_ice_ax");
        // Tapping the crack with the ice axe selected uses it up, so its slot reads 0 afterwards.
        Tap("RockCrack");
        Assert.Equal(St(3), Said);
        Assert.Equal(0, Slot("up_ice_ax"));
        Tap("ZoomBtnBox");
        Assert.Equal(St(4), Said);

        // a wrong colour code is refused and starts over
        Taps("ColorBtn0", "ColorBtn0", "ColorBtn0", "ColorBtn0");
        Assert.Equal(Common(24), Said);
        Engine.Run(0.6f);
        Assert.False(On("DesertBoxCover"));
        // The order 2, 0, 3, 1 is the answer array given in Stage5Objects.
        Taps("ColorBtn2", "ColorBtn0", "ColorBtn3", "ColorBtn1");
        Assert.Equal(Common(23), Said);
        Taps("DesertBoxCover", "ZoomKey");
        Assert.Equal(Common(26), Said);
        Tap("ItemKey");
        Assert.Equal(St(5), Said);
        Taps("BtnClose", "BtnClose", "BtnRight", "GoToPrincessRoom");
        Use("up_st_5_key");
        Tap("DoorKey0");
        Won();
    }

    [Fact]
    public void Stage6JugOnTheFlowerTenkeyInTheRightBoxAndTheDoor()
    {
        Load<Stage6>(6, Stage6Objects);
        Opening(false);
        // its announcement's close names no Stage6 coroutine: the engine logs it and the stage goes on
        Tap("CloseAnnounce");
        Assert.Contains("Error: Coroutine 'HideAnnounce' couldn't be started!", Engine.Log);
        Taps("BtnRight", "ZoomWatering");
        Assert.Equal(St(2), Said);
        Taps("ItemWatering", "GoToPrincessRoom", "Gimmic_UpTabel");
        Assert.Equal(St(5), Said);
        // The jug is used on Flower in the table zoom, but the sprite change is checked on
        // BgFlower in room 7.
        Use("up_jug");
        Tap("Flower");
        Assert.Equal(St(6), Said);
        Assert.Equal("up_st_7_flower_02", Sprite("BgFlower"));
        Assert.Equal(0, Slot("up_jug"));

        Taps("BtnClose", "BtnReturn", "BtnLeft", "BgCave", "BtnRight", "Gimmic_UpRightBox");
        Assert.Equal(St(1), Said);
        // The taps match tenkeyAnswer {1, 3, 2}: one on Btn0, three on Btn1 and two on Btn2. After
        // the first tap on Btn2 the key is still off.
        Taps("TenkeyBtn0", "TenkeyBtn1", "TenkeyBtn1", "TenkeyBtn1", "TenkeyBtn2");
        Assert.False(On("ZoomKey"));
        Tap("TenkeyBtn2");
        Assert.Equal(St(0), Said);
        // After 0.2 s the Tenkey parent is inactive, which hides all its button and number
        // children together.
        Engine.Run(0.2f);
        Assert.False(Active("Tenkey"));
        Assert.Equal("bg_5_box_02", Sprite("Gimmic_UpRightBox"));
        Tap("ZoomKey");
        Assert.Equal(Common(26), Said);
        Taps("ItemKey", "BtnClose", "BtnLeft", "BtnReturn", "BtnRight", "GoToPrincessRoom");

        // the door stays shut unless the key is selected
        Tap("DoorKey0");
        Assert.True(Active("DoorKey0"));
        // This stage's door takes up_st_5_key, the same key sprite that stage 5 uses.
        Use("up_st_5_key");
        Tap("DoorKey0");
        Won();
    }

    [Fact]
    public void Stage7KeyChainSwipesInOrderAndTheDoor()
    {
        Load<Stage7>(7, Stage7Objects);
        Opening(false);
        Taps("BgCave", "Gimmic_UpLeftBox");
        Assert.Equal(St(0), Said);

        // five rights: the second should have been a left, so the fifth shows the miss and starts over
        for (int i = 0; i < 5; i++) Swipe("KeyChain", 200);
        // On the fifth swipe St(2) shows the miss. After 0.6 s St(0) is back and KeyChain is still
        // active for another try.
        Assert.Equal(St(2), Said);
        Engine.Run(0.6f);
        Assert.Equal(St(0), Said);
        Assert.True(Active("KeyChain"));

        // The swipe signs follow judgeDirection {100, -100, 100, 100, 100} from Stage7Objects.
        foreach (float dx in new float[] { 200, -200, 200, 200, 200 }) Swipe("KeyChain", dx);
        Assert.Equal(St(1), Said);
        Assert.False(Active("KeyChain"));
        Tap("ZoomKey");
        Assert.Equal(Common(26), Said);
        Taps("ItemKey", "BtnClose", "BtnReturn", "BtnRight", "GoToPrincessRoom");
        Use("up_st_5_key");
        Tap("DoorKey0");
        Won();
    }

    // ---- the stages' own scene objects (rooms x = 1000*i, shown at 0; zoom children are offsets from the screen centre)

    static tk2dSprite[] Row(StageScene s, GameObject p, string name, int n, float y, string sprite, float w = 100)
    {
        // Places n sprites named name0, name1 and so on at x = -180 + 120 * i, so three sit at
        // -180, -60 and 60 and a fourth at 180, all at height y with a square size w.
        var row = new tk2dSprite[n];
        for (int i = 0; i < n; i++) row[i] = s.Add(p, name + i, -180 + 120 * i, y, sprite, w, w);
        return row;
    }

    static tk2dSprite Off(tk2dSprite t, bool hide = false)
    {
        // Turns the collider off so taps miss the object until the stage enables it, and with hide
        // also turns off its renderer.
        t.GetComponent<Collider>().enabled = false;
        if (hide) t.GetComponent<Renderer>().enabled = false;
        return t;
    }

    // the item view "Item_<sprite>" with the object that takes it and "Item<n>" showing the item
    static void View(StageScene s, int n, string sprite, string take)
    {
        // Builds the item view, puts the take object 100 above its centre at 300 by 300, then
        // registers item n with the same sprite and view.
        GameObject v = s.ItemView(sprite);
        s.Add(v, take, 0, 100, sprite, 300, 300, -6);
        s.Item(n, sprite, v);
    }

    /// <summary>
    /// The shine sprite goes at 320, 600 in the given room and is named after it, for example
    /// Shine2.
    /// </summary>
    static tk2dSprite Shine(StageScene s, int room) { return s.Add(s.Rooms[room], "Shine" + room, 320, 600, "shine", 0); }

    static void Stage2Objects(StageScene s)
    {
        s.Add(s.Rooms[1], "Gimmic_UpLaundry", 200, 700, "bg_2_laundry", 150, 150);
        s.Add(s.Rooms[1], "Gimmic_UpRock", 400, 450, "bg_2_rock", 150, 150);
        var box = s.Add(s.Rooms[2], "Gimmic_UpMarketBox", 200, 450, "bg_7_box_01", 150, 150);
        var zoomKey = s.Add(s.Rooms[2], "ZoomKey", 420, 780, "bg_2_key");
        GameObject up = s.Zoom("UpLaundry");
        var laundry = s.Add(up, "Laundry", 0, 150, "up_6_faundry_01", 500, 200);
        var no = Row(s, up, "LaundryNo", 3, 0, "up_6_number", 0);
        // Only LaundryNo0 starts active; LaundryNo1 is the number the rightward swipe reveals.
        no[1].gameObject.SetActive(false);
        no[2].gameObject.SetActive(false);
        var swipe = s.Add(up, "SwipeImage", 0, 260, "ui_swipe", 0);
        up = s.Zoom("UpMarketBox");
        var market = s.Add(up, "MarketBox", 0, 0, "up_7_box_01", 0);
        var tUp = Row(s, up, "TenkeyBtnUp", 3, 200, "ui_up");
        var number = Row(s, up, "TenkeyNumber", 3, 130, "menu_number_0", 0);
        var tDown = Row(s, up, "TenkeyBtnDown", 3, 60, "ui_down");
        // OpenMarketBox has no sprite and starts without a collider; its GameObject is what goes
        // to F as boxCollider.
        var open = Off(s.Add(up, "OpenMarketBox", 0, -60, null, 300, 100, -6));
        // The bar sits where the box opens, both collider and renderer off until the box is
        // opened.
        var bar = Off(s.Add(up, "ZoomBar", 0, -60, "up_7_bar"), true);
        up = s.Zoom("UpRock");
        s.Add(up, "KeyHole", 0, 100, "up_2_keyhole", 150, 150);
        var onRock = s.Add(up, "OnRockKey", 0, 100, "up_st_2_key_on", 0);
        onRock.GetComponent<Renderer>().enabled = false;
        View(s, 0, "up_bar", "ItemBar");
        View(s, 1, "up_st_2_key", "ItemKey");
        // The swipe flag has to be 使用する for the laundry swipes; the test expects the stage to turn
        // it back afterwards.
        s.Player.p_スワイプを使うか = PlayerAction.isUseSwipe.使用する;
        // tapTenkeyCount has one counter for each of the three tenkey columns. judgeRange 150 is
        // set against the test's swipes, which are 200 wide.
        F(s, "startRoom", 1, "shine", new[] { Shine(s, 2), Shine(s, 1) }, "laundry", laundry, "laundryNo", no, "zoomBar", bar,
            "zoomKey", zoomKey, "boxCollider", open.gameObject, "marketBox", market, "onRockKey", onRock, "swipeImage", swipe,
            "bgMarketBox", box, "tenkeyUpBtn", tUp, "tenkeyDownBtn", tDown, "tenkeyNumber", number,
            "tapTenkeyCount", new int[3], "tenkeyAnswer", new[] { 2, 9, 1 }, "judgeRange", 150f);
    }

    static void Stage3Objects(StageScene s)
    {
        s.Add(s.Rooms[1], "Gimmic_UpRock", 400, 450, "bg_2_rock", 150, 150);
        var box = s.Add(s.Rooms[2], "Gimmic_UpMarketBox", 200, 450, "bg_7_box_01", 150, 150);
        GameObject up = s.Zoom("UpMarketBox");
        var market = s.Add(up, "MarketBox", 0, 0, "up_7_box_01", 0);
        // Four panels sit at x -180, -60, 60 and 180, all starting on up_st_3_trout_1.
        var panel = Row(s, up, "PanelBtn", 4, 160, "up_st_3_trout_1");
        var open = Off(s.Add(up, "OpenMarketBox", 0, -60, null, 300, 100, -6));
        // The key starts hidden and untappable under OpenMarketBox, at the same spot.
        var zoomKey = Off(s.Add(up, "ZoomKey", 0, -60, "up_st_3_key"), true);
        up = s.Zoom("UpRock");
        s.Add(up, "KeyHole", 0, 100, "up_2_keyhole", 150, 150);
        var onRock = s.Add(up, "OnRockKey", 0, 100, "up_st_3_key_on", 0);
        onRock.GetComponent<Renderer>().enabled = false;
        View(s, 1, "up_st_3_key", "ItemKey");
        F(s, "startRoom", 1, "shine", new[] { Shine(s, 0), Shine(s, 1) }, "panel", panel, "zoomKey", zoomKey,
            "boxCollider", open.gameObject, "marketBox", market, "onRockKey", onRock, "bgMarketBox", box, "panelAnswer", new[] { 3, 1, 4, 2 });
    }

    static void Stage4Objects(StageScene s)
    {
        // The array lists red, yellow and purple in that order, not the order the test visits the
        // rooms in.
        var jewels = new[] {
            s.Add(s.Rooms[2], "ZoomJewelRed", 200, 700, "bg_4_gem_1"),
            s.Add(s.Rooms[2], "ZoomJewelYellow", 420, 700, "bg_4_gem_2"),
            s.Add(s.Rooms[1], "ZoomJewelPurple", 200, 700, "bg_4_gem_3") };
        s.Add(s.Rooms[1], "BgCave", 400, 450, "bg_1_cave", 150, 150);
        var leftBox = s.Add(s.Rooms[3], "Gimmic_UpLeftBox", 200, 450, "bg_5_box_01", 150, 150);
        s.Add(s.Rooms[3], "Gimmic_UpCarpet", 420, 700, "bg_4_carpet", 150, 150);
        GameObject up = s.Zoom("UpLeftBox");
        var holes = Row(s, up, "JewelHole", 3, 160, "up_5_hole", 0);
        // SetJewel sprites lie over the JewelHole row with their renderers off; the test reads
        // them through Shown after a gem is placed.
        var set = Row(s, up, "SetJewel", 3, 160, "up_5_hole");
        foreach (var j in set) j.GetComponent<Renderer>().enabled = false;
        var cover = Off(s.Add(up, "BoxCover", 0, -60, "up_5_box_01", 300, 100, -6));
        var knife = Off(s.Add(up, "ZoomKinfe", 0, -60, "up_knife"), true);
        up = s.Zoom("UpCarpet");
        var carpet = Off(s.Add(up, "Carpet", 0, 100, "up_4_carpet", 400, 200));
        // Both chains sit in front of the carpet at depth -6, on either side of it.
        var chains = new[] { s.Add(up, "Chain0", -100, 100, "up_4_chain", 80, 200, -6), s.Add(up, "Chain1", 100, 100, "up_4_chain", 80, 200, -6) };
        View(s, 0, "up_st_4_gem_1", "ItemJewelRed");
        View(s, 1, "up_st_4_gem_2", "ItemJewelYellow");
        View(s, 2, "up_st_4_gem_3", "ItemJewelPurple");
        View(s, 3, "up_knife", "ItemKinfe");
        F(s, "startRoom", 1, "shine", new[] { Shine(s, 6), Shine(s, 1) }, "setJewel", set, "boxCoverCollider", cover, "jewelHole", holes,
            "zoomJewel", jewels, "zoomKinfe", knife, "chain", chains, "carpet", carpet, "bgCaveBox", new[] { leftBox },
            "answer", new[] { "up_st_4_gem_1", "up_st_4_gem_2", "up_st_4_gem_3" });
    }

    static void Stage5Objects(StageScene s)
    {
        // Announce and CloseAnnounce start with their colliders off. Their depths of -10 and -11
        // put them in front of the room sprites.
        var announce = new[] {
            Off(s.Add(null, "Announce", 320, 480, "ui_announce_bg", 640, 960, -10)),
            s.Add(null, "AnnounceImage", 320, 600, "ui_announce", 0, 0, -11),
            Off(s.Add(null, "CloseAnnounce", 320, 400, "ui_close", 200, 80, -11)) };
        s.Add(s.Rooms[1], "Gimmic_UpRock", 400, 450, "bg_5_rock", 150, 150);
        var crack = s.Add(s.Rooms[1], "BgRockCrack", 400, 450, "bg_5_rock_crack", 0);
        var pickel = s.Add(s.Rooms[2], "ZoomPickel", 200, 700, "bg_1_ice_ax");
        s.Add(s.Rooms[2], "GoToPrincessRoom", 420, 450, "bg_5_door", 150, 150);
        s.Add(s.Rooms[7], "DoorKey0", 420, 700, "bg_5_door_key", 150, 200);
        GameObject up = s.Zoom("UpRock");
        s.Add(up, "RockCrack", 0, 100, "up_5_rock_crack", 200, 150, -6);
        // The button box waits at the crack's spot with its collider off, and the test only
        // reaches it after the axe is used.
        var btnBox = Off(s.Add(up, "ZoomBtnBox", 0, 100, "up_5_btn_box"));
        up = s.Zoom("UpDesertBox");
        var colour = Row(s, up, "ColorBtn", 4, 160, "up_5_color_btn");
        var cover = Off(s.Add(up, "DesertBoxCover", 0, -60, "up_5_box_01", 300, 100, -6));
        var zoomKey = Off(s.Add(up, "ZoomKey", 0, -60, "up_st_5_key"), true);
        View(s, 0, "up_ice_ax", "ItemPickel");
        View(s, 1, "up_st_5_key", "ItemKey");
        F(s, "startRoom", 1, "shine", new[] { Shine(s, 7) }, "announce", announce, "zoomPickel", pickel, "zoomColorBtnBox", btnBox,
            "colorBtn", colour, "boxCover", cover, "zoomKey", zoomKey, "bgRockCrack", crack, "answer", new[] { 2, 0, 3, 1 });
    }

    static void Stage6Objects(StageScene s)
    {
        s.Add(s.Rooms[1], "BgCave", 400, 450, "bg_1_cave", 150, 150);
        // Here CloseAnnounce is a tappable sprite in room 1, unlike the full-screen announcement
        // in stage 5.
        s.Add(s.Rooms[1], "CloseAnnounce", 150, 700, "bg_6_announce", 100, 100);
        var jug = s.Add(s.Rooms[2], "ZoomWatering", 200, 700, "bg_6_jug");
        s.Add(s.Rooms[2], "GoToPrincessRoom", 420, 450, "bg_5_door", 150, 150);
        s.Add(s.Rooms[7], "Gimmic_UpTabel", 200, 700, "bg_7_table", 150, 150);
        var bgFlower = s.Add(s.Rooms[7], "BgFlower", 200, 700, "up_st_7_flower_01", 0);
        s.Add(s.Rooms[7], "DoorKey0", 420, 700, "bg_5_door_key", 150, 200);
        // bgCaveBox holds both boxes of room 4, but only Gimmic_UpRightBox is given a tappable
        // size.
        var boxes = new[] { s.Add(s.Rooms[4], "BgCaveLeftBox", 200, 450, "bg_5_box_01", 0), s.Add(s.Rooms[4], "Gimmic_UpRightBox", 420, 450, "bg_5_box_01", 150, 150) };
        var flower = s.Add(s.Zoom("UpTabel"), "Flower", 0, 100, "up_st_7_flower_01", 200, 200);
        GameObject up = s.Zoom("UpRightBox");
        var cover = s.Add(up, "BoxCover", 0, -60, "up_5_box_01", 0);
        // The tenkey rows are built under this Tenkey object, so the stage can hide them all by
        // deactivating it.
        GameObject tenkey = s.New("Tenkey", up, 0, 0, 0);
        var btns = Row(s, tenkey, "TenkeyBtn", 3, 200, "ui_up");
        var number = Row(s, tenkey, "TenkeyNumber", 3, 130, "menu_number_0", 0);
        var zoomKey = Off(s.Add(up, "ZoomKey", 0, -60, "up_st_5_key", 100, 100, -6), true);
        View(s, 0, "up_jug", "ItemWatering");
        View(s, 1, "up_st_5_key", "ItemKey");
        F(s, "startRoom", 1, "shine", new[] { Shine(s, 7), Shine(s, 4) }, "zoomWatering", jug, "bgFlower", bgFlower, "flower", flower,
            "boxCover", cover, "tenkey", tenkey, "tenkyeBtn", btns, "zoomKey", zoomKey, "tenkeyNumber", number, "bgCaveBox", boxes,
            "tapTenkeyCount", new int[3], "tenkeyAnswer", new[] { 1, 3, 2 });
    }

    static void Stage7Objects(StageScene s)
    {
        s.Add(s.Rooms[1], "BgCave", 400, 450, "bg_1_cave", 150, 150);
        s.Add(s.Rooms[2], "GoToPrincessRoom", 420, 450, "bg_5_door", 150, 150);
        s.Add(s.Rooms[3], "Gimmic_UpLeftBox", 200, 700, "bg_5_box_01", 150, 150);
        s.Add(s.Rooms[7], "DoorKey0", 420, 700, "bg_5_door_key", 150, 200);
        GameObject up = s.Zoom("UpLeftBox");
        var chain = s.Add(up, "KeyChain", 0, 100, "up_st_7_chain", 400, 200, -6);
        // The chain gets a tk2dSpriteAnimator, which goes to F as chainAnime next to the chain
        // itself.
        var anime = chain.gameObject.AddComponent<tk2dSpriteAnimator>();
        var zoomKey = Off(s.Add(up, "ZoomKey", 0, 100, "up_st_5_key"));
        View(s, 1, "up_st_5_key", "ItemKey");
        // The swipe flag has to be on for the chain swipes in this stage too.
        s.Player.p_スワイプを使うか = PlayerAction.isUseSwipe.使用する;
        F(s, "startRoom", 1, "shine", new[] { Shine(s, 7), Shine(s, 4) }, "keyChain", chain, "chainAnime", anime, "zoomKey", zoomKey,
            "judgeDirection", new[] { 100f, -100f, 100f, 100f, 100f });
    }
}
