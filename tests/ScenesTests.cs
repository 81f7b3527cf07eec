/*
 * Drives the scenes around the stages through whole scene loads. Order registers every scene of
 * the build order with a builder that counts its loads, so a test can check that a button loaded
 * its target exactly once. Go, UI and Cams build positioned objects, widgets and cameras. On and
 * Press check that a button is shown and its collider enabled before its handler is called. Stage
 * scenes come from StageTest's builder plus Extra, Load runs two seconds and refreshes s, and each
 * test ends with NoErrors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static SceneBuilder;

// The scenes around the stages from their starts: title, opening, stage select, joint and UI actions,
// menu, endings, induction ask window.
public class ScenesTests : StageTest
{
    /// <summary>
    /// Load counts per scene name; the dictionary is static and is emptied only in Order.
    /// </summary>
    static readonly Dictionary<string, int> Loads = new Dictionary<string, int>();
    /// <summary>
    /// A name that has never loaded counts as 0.
    /// </summary>
    static int Loaded(string name) { return Loads.TryGetValue(name, out int n) ? n : 0; }

    // the example's build order (Title, OP, StageSelect, st1..st25, ED); scenes not given are built empty
    static void Order(params (string name, Action build)[] own)
    {
        // The world is reset before the scenes are added, so these builders are the only ones
        // registered; the audio lists are static and are cleared here too.
        Engine.Reset();
        Loads.Clear();
        AudioController.Played.Clear();
        AudioController.MusicPlayed.Clear();
        foreach (string n in new[] { "Title", "OP", "StageSelect" }.Concat(Enumerable.Range(1, 25).Select(i => "st" + i)).Concat(new[] { "ED" }))
        {
            string name = n;
            // When no own entry matches, FirstOrDefault yields the default tuple, so build is null
            // and the scene loads empty but is still counted.
            Action build = own.FirstOrDefault(o => o.name == name).build;
            // The counter rises before the builder runs, so every load counts even when the scene
            // has no builder.
            Engine.AddScene(name, () => { Loads[name] = Loaded(name) + 1; if (build != null) build(); });
        }
    }

    static GameObject Go(string name, float x = 320, float y = 480, float z = 0, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        // The position is set after parenting, so x, y and z are local to the parent.
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    // an NGUI widget; with w > 0 a w x w 2D collider (NGUI buttons)
    static T UI<T>(string name, float x = 320, float y = 480, float w = 0, GameObject parent = null) where T : UIWidget
    {
        var go = Go(name, x, y, 0, parent);
        if (w > 0) go.AddComponent<BoxCollider2D>().size = new Vector2(w, w);
        return go.AddComponent<T>();
    }
    static UISprite UI(string name, float x = 320, float y = 480, float w = 0, GameObject parent = null) { return UI<UISprite>(name, x, y, w, parent); }

    static Camera Cams()
    {
        // The main camera is tagged MainCamera so Camera.main can find it; the method returns the
        // second camera, which is the UI camera.
        var cam = Go("Main Camera", 0, 0, -100);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        return Go("UI Camera", 0, 0, -100).AddComponent<Camera>();
    }

    static Color A(float a) { return new Color(1f, 1f, 1f, a); }
    /// <summary>
    /// Looks at the 2D collider first and falls back to the 3D collider only when there is no 2D
    /// one.
    /// </summary>
    static bool On(Component c) { var c2 = c.GetComponent<Collider2D>(); return c.gameObject.activeInHierarchy && (c2 != null ? c2.enabled : c.GetComponent<Collider>().enabled); }
    // an NGUI button calls its handler only while it is shown and its collider is on
    static void Press(Component button, Action handler) { Assert.True(On(button), button.name); handler(); }
    static T Find<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }

    [Fact]
    public void TitleStoresHashSendsStatsShowsPackageAndLoadsScenes()
    {
        // The Title builder reads start when each load runs, so setting it before a load chooses
        // that load's loadSceneName.
        int start = 0;
        Order(("Title", () =>
        {
            Cams();
            Go("AdManager").AddComponent<AdManager>();
            var frame = Go("ActFrame");
            frame.SetActive(false);
            var package = Go("ActPackage").AddComponent<ActPackage>();
            package.frame = frame;
            var fade = UI("Fade", w: 640);
            fade.color = A(0f);
            fade.gameObject.SetActive(false);
            var title = Go("TitleManager").AddComponent<TitleManager>();
            Set(title, "actPackage", package);
            Set(title, "fadesprite", fade);
            // loadSceneName is a private enum field, so the int start is converted with
            // Enum.ToObject into the field's enum type before it is written.
            FieldInfo f = typeof(TitleManager).GetField("loadSceneName", BindingFlags.Instance | BindingFlags.NonPublic);
            f.SetValue(title, Enum.ToObject(f.FieldType, start));
        }));
        // Ads on with rate 10 is the case where the package frame is expected to show, and the
        // item count 7 should come back as getitemcount in the stats form.
        PlayerPrefs.SetInt("GetItemCnt", 7);
        PlayerPrefs.SetString("adEnable", "adon");
        PlayerPrefs.SetInt("actadRate", 10);
        Application.LoadLevel("Title");
        Engine.Run(0.1f);
        string hash = PlayerPrefs.GetString("hash");
        // The first start is expected to create a 16-digit hash and send exactly one stats
        // request.
        Assert.Matches("^[0-9]{16}$", hash);
        WWW stats = Assert.Single(WWW.Requests);
        Assert.Equal("http://game-stats.example/araddin/clear_update.php", stats.url);
        Assert.Equal(new Dictionary<string, string> { { "hash", hash }, { "os", "1" }, { "getitemcount", "7" } }, stats.form.fields);
        Assert.True(Find<ActPackage>().frame.activeSelf);
        Assert.Equal(new[] { "BannerHide:上段バナー" }, Find<AdManager>().Calls);
        Assert.Equal("ReviewOK", PlayerPrefs.GetString("AnswerReview"));
        Assert.Equal(new[] { "タイトル_OP_ループ" }, AudioController.MusicPlayed);

        // later starts keep the hash; no package when ads are off or the rate loses
        foreach (var (ad, rate) in new[] { ("adoff", 10), ("adon", 1) })
        {
            // Ads off, and ads on with rate 1, are both expected to leave the frame hidden while
            // reusing the stored hash for a new request.
            PlayerPrefs.SetString("adEnable", ad);
            PlayerPrefs.SetInt("actadRate", rate);
            Application.LoadLevel("Title");
            Engine.Run(0.1f);
            Assert.False(Find<ActPackage>().frame.activeSelf);
            Assert.Equal(hash, PlayerPrefs.GetString("hash"));
            Assert.Equal(hash, WWW.Requests.Last().form.fields["hash"]);
        }

        // start: fade, then the scene named by loadSceneName (OP, or st1); select: fade, then StageSelect
        foreach (var (scene, select) in new[] { ("OP", false), ("st1", false), ("StageSelect", true) })
        {
            start = scene == "st1" ? 1 : 0;
            Application.LoadLevel("Title");
            Engine.Run(0.1f);
            var title = Find<TitleManager>();
            if (select) title.OnpressSelectBtn(); else title.OnPressStartBtn();
            // At 0.3 s the fade is partway and Title is still loaded; by 0.6 s the target has
            // loaded, once.
            Engine.Run(0.3f);
            Assert.Equal("Title", Application.loadedLevelName);
            Assert.InRange(GameObject.Find("Fade").GetComponent<UISprite>().color.a, 0.3f, 0.9f);
            Engine.Run(0.3f);
            Assert.Equal(scene, Application.loadedLevelName);
            Assert.Equal(1, Loaded(scene));
        }
        NoErrors();
    }

    [Fact]
    public void OpeningStepsItsTextsAndLoadsStage1Once()
    {
        // These locals are filled by the builder when OP loads, which lets the test reach the
        // built objects afterwards.
        UISprite fade = null, button = null, text = null;
        tk2dSprite bg = null;
        Opening op = null;
        Order(("OP", () =>
        {
            Cams();
            fade = UI("Fade", w: 640);
            fade.gameObject.SetActive(false);
            button = UI("AdbanceBtn", 560, 100, 100);
            text = UI("OpText", 320, 300);
            text.spriteName = "op_serif_01";
            bg = Go("Bg").AddComponent<tk2dSprite>();
            bg.SetSprite("bg_0");
            op = Go("Opening").AddComponent<Opening>();
            Set(op, "fadeSprite", fade);
            Set(op, "adbanceBtn", button);
            Set(op, "opText", text);
            Set(op, "bgImage", bg);
        }));
        Application.LoadLevel("OP");
        // The fade is shown on load; after 1.1 s its alpha is 0 and it is turned off.
        Assert.True(On(fade));
        Engine.Run(1.1f);
        Assert.Equal(0f, fade.color.a);
        Assert.False(On(fade));
        Assert.Equal(new[] { "タイトル_OP_ループ" }, AudioController.MusicPlayed);

        // Presses 1 to 4 step the text from op_serif_02 to op_serif_05 and switch the background
        // to bg_1. Each press disables the button, and after 1.1 s the text is back at full alpha.
        for (int i = 1; i <= 4; i++)
        {
            Press(button, op.AdbanceOpeningText);
            Assert.Equal("op_serif_0" + (i + 1), text.spriteName);
            Assert.Equal("bg_1", bg.GetCurrentSpriteDef().name);
            Assert.False(On(button));
            Engine.Run(1.1f);
            Assert.Equal(1f, text.color.a);
        }
        // The fifth press, made on op_serif_05, leaves the text unchanged and shows the fade. st1
        // loads after 1.3 s but within 1.7 s, and only once.
        Press(button, op.AdbanceOpeningText);
        Assert.Equal("op_serif_05", text.spriteName);
        Assert.False(On(button));
        Assert.True(On(fade));
        Engine.Run(1.3f);
        Assert.Equal("OP", Application.loadedLevelName);
        Engine.Run(0.4f);
        Assert.Equal("st1", Application.loadedLevelName);
        Assert.Equal(1, Loaded("st1"));
        NoErrors();
    }

    [Fact]
    public void StageSelectShowsNumbersClearMarksUnlocksAndLoadsTheTappedStage()
    {
        Order(("StageSelect", () =>
        {
            Camera ui = Cams();
            var fade = UI("Fade");
            fade.color = new Color(0f, 0f, 0f, 0f);
            for (int n = 1; n <= 25; n++)
            {
                // Five columns 120 apart from x 80 and rows 150 apart from y 860; stage 7, for
                // example, has (7-1)%5 = 1 and (7-1)/5 = 1, which puts it at x 200, y 710.
                float x = 80 + 120 * ((n - 1) % 5), y = 860 - 150 * ((n - 1) / 5);
                var st = UI("St" + n, x, y, 100);
                st.spriteName = "start_btn_01";
                // Only stage 1's collider starts on, so every other button state checked below
                // comes from the scene's own code.
                st.GetComponent<Collider2D>().enabled = n == 1;
                UI("ClearMark" + n, x, y).enabled = false;
                UI("StNo" + n + "_0", x + 10, y);
                // Stages 10 and above get a tens digit object _1 placed left of the units digit
                // _0.
                if (n >= 10) UI("StNo" + n + "_1", x - 10, y);
            }
            var u = Go("UIManager").AddComponent<UIManager>();
            Set(u, "inActivs", new GameObject[0]);
            u.fadeAnime = fade;
            var p = Go("PlayerAction").AddComponent<PlayerAction>();
            p.uiManager = u;
            p.uiCamera = ui.gameObject.AddComponent<UICamera>();
            p.p_スワイプを使うか = PlayerAction.isUseSwipe.使用しない;
            p.p_加速度は必要か = PlayerAction.isUseAccelerate.取得しない;
        }));
        // Stage n opens when stage n-1 is cleared, so with these marks stages 2, 3, 7 and 25 open,
        // stage 1 is always tappable, and the rest stay locked.
        int[] cleared = { 1, 2, 6, 24, 25 };
        foreach (int n in cleared) PlayerPrefs.SetString("ClearStage" + n, "Clear");
        Application.LoadLevel("StageSelect");
        Engine.Step();

        UISprite W(string name) { return GameObject.Find(name).GetComponent<UISprite>(); }
        for (int n = 1; n <= 25; n++)
        {
            // The units digit is n%10 and the tens digit n/10; stage 24, for example, shows
            // start_number_4 and start_number_2.
            Assert.Equal("start_number_" + n % 10, W("StNo" + n + "_0").spriteName);
            if (n >= 10) Assert.Equal("start_number_" + n / 10, W("StNo" + n + "_1").spriteName);
            Assert.Equal(cleared.Contains(n), W("ClearMark" + n).enabled);
            bool open = n > 1 && cleared.Contains(n - 1);
            Assert.Equal(open ? "start_btn_02" : "start_btn_01", W("St" + n).spriteName);
            Assert.Equal(open || n == 1, On(W("St" + n)));
        }

        // a locked stage does not answer; an unlocked one loads after the fade
        Assert.True(Engine.Tap(GameObject.Find("St4")));
        Engine.Run(1f);
        Assert.Equal("StageSelect", Application.loadedLevelName);
        // Stage 6 is cleared, so St7 loads; it is still StageSelect at 0.5 s and st7 by 1 s.
        Assert.True(Engine.Tap(GameObject.Find("St7")));
        Engine.Run(0.5f);
        Assert.Equal("StageSelect", Application.loadedLevelName);
        Engine.Run(0.5f);
        Assert.Equal("st7", Application.loadedLevelName);
        Assert.Equal(1, Loaded("st7"));
        NoErrors();
    }

    [Fact]
    public void StageUIActionsShowNumbersHintReportReviewClearAndLoadScenesOnce()
    {
        // st1 checks the single-digit case and the buttons; st12 checks the two-digit stage
        // number.
        Order(St1(), ("st12", Stage<Stage12>(12, Extra)));
        Load("st1");
        var ad = Find<AdManager>();
        var web = Find<WebViewObject>();
        // The hint page is loaded with the stage number added to the base URL that Extra sets, but
        // it stays hidden until the hint button is tapped.
        Assert.Equal("https://hint.example/?stage=1", web.Url);
        Assert.False(web.Visible);
        // A one-digit stage hides the tens objects, and the menu's units digit moves to x -8.
        Assert.False(s.Find("JointStageNo0").activeSelf);
        Assert.Equal("menu_number_1", Sprite("JointStageNo1"));
        Assert.False(s.Find("MenuStageNo0").activeSelf);
        Assert.Equal("menu_number_1", s.Find("MenuStageNo1").GetComponent<UISprite>().spriteName);
        Assert.Equal(-8f, s.Find("MenuStageNo1").transform.localPosition.x);

        // the hint page and the rectangle ad come and go with the menu's bottom buttons
        Tap("BtnMenu");
        Tap("BtnHint");
        Assert.True(web.Visible);
        Assert.Contains("レクタングル", ad.Banners);
        Assert.All(new[] { "BtnHome", "BtnSelect", "BtnHint" }, b => Assert.False(s.Find(b).activeSelf));
        // The menu close button stays off while the hint is open and turns on only 0.2 s after the
        // hint closes.
        Assert.False(On(s.Find("BtnMenuClose").transform));
        Tap("BtnHintClose", 0.1f);
        Assert.False(web.Visible);
        Assert.DoesNotContain("レクタングル", ad.Banners);
        Assert.All(new[] { "BtnHome", "BtnSelect", "BtnHint" }, b => Assert.True(On(s.Find(b).transform)));
        Assert.False(On(s.Find("BtnMenuClose").transform));
        Engine.Run(0.2f);
        Assert.True(On(s.Find("BtnMenuClose").transform));

        // report: a mail with the escaped subject; review: the stored URL
        PlayerPrefs.SetString("reviewurl", "https://store.example/aladdin");
        Tap("BtnReport");
        const string mail = "mailto:support@mail.example?subject=";
        string report = Assert.Single(Engine.OpenedUrls);
        Assert.StartsWith(mail, report);
        // After the mailto prefix, every character is ASCII and none is '+', and unescaping gives
        // back the exact subject.
        Assert.All(report.Substring(mail.Length), c => Assert.True(c < 128 && c != '+'));
        Assert.Equal("脱出ゲームアラジン：不具合報告ver103", Uri.UnescapeDataString(report.Substring(mail.Length)));
        Tap("BtnReview");
        Assert.Equal("https://store.example/aladdin", Engine.OpenedUrls.Last());
        Assert.Equal("Fin", PlayerPrefs.GetString("ReviewFin"));
        Tap("BtnMenuClose");

        // the clear buttons: the banner's close button hides itself, ClearBtn hides them and saves
        Tap("CloseBigBannerBtn");
        Assert.False(s.Find("CloseBigBannerBtn").activeSelf);
        Assert.True(On(s.Find("BigBanner").transform));
        // The joint stays hidden until ClearBtn is tapped.
        Assert.False(s.Joint.activeSelf);
        Tap("ClearBtn");
        Assert.False(s.Find("ClearBtn").activeSelf || s.Find("BigBanner").activeSelf);
        Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage1"));
        Assert.True(s.Joint.activeSelf);

        // each button loads its scene once (a second tap in the fade does nothing)
        foreach (var (button, scene) in new[] { ("btn_next", "st2"), ("btn_retry", "st1"), ("btn_select", "StageSelect"),
            ("btn_home", "Title"), ("BtnSelect", "StageSelect"), ("BtnHome", "Title") })
        {
            Load("st1");
            // The btn_ buttons sit on the clear screen, so ClearBtn is tapped first; BtnSelect and
            // BtnHome are reached through the menu.
            Tap(button.StartsWith("btn") ? "ClearBtn" : "BtnMenu");
            int before = Loaded(scene);
            Assert.True(Engine.Tap(s.Find(button)));
            // When the tap leaves the same st1 scene in place, the load waits for a fade. A second
            // tap 0.4 s in must not load anything, and the target is up 0.5 s later. Buttons that
            // load at once skip this block.
            if (Application.loadedLevelName == "st1" && Scene == s)
            {
                Engine.Run(0.4f);
                Assert.True(Engine.Tap(s.Find(button)));
                Assert.Equal("st1", Application.loadedLevelName);
                Engine.Run(0.5f);
            }
            Assert.Equal(scene, Application.loadedLevelName);
            // before + 1 shows that exactly one load happened.
            Assert.Equal(before + 1, Loaded(scene));
        }

        // two digits in the corner and the menu
        Load("st12");
        Assert.Equal("https://hint.example/?stage=12", Find<WebViewObject>().Url);
        // Stage 12 shows menu_number_1 and menu_number_2, and the menu's tens digit is now active.
        Assert.Equal(new[] { "menu_number_1", "menu_number_2" }, new[] { "JointStageNo0", "JointStageNo1" }.Select(Sprite));
        Assert.Equal(new[] { "menu_number_1", "menu_number_2" }, new[] { "MenuStageNo0", "MenuStageNo1" }.Select(n => s.Find(n).GetComponent<UISprite>().spriteName));
        Assert.True(s.Find("MenuStageNo0").activeSelf);
        NoErrors();
    }

    [Fact]
    public void MenuOpensOverTheStageAndClosesBackToWhatWasShown()
    {
        // st2 adds a gimmick UpTest in room 1 and zooms into it, so the stage starts on a zoom
        // with its words.
        Order(("st2", Stage<Stage2>(2, st => { Extra(st); st.Add(st.Rooms[1], "Gimmic_UpTest", 320, 420, "bg_test", 200, 200); st.Zoom("UpTest"); })));
        // Rate 100 makes the interstitial expected on close; the finally block resets the static
        // IsAd so later tests run without ads.
        PlayerPrefs.SetInt("show_interstitial_rate_menu", 100);
        AdManager.IsAd = true;
        try
        {
            Load("st2");
            AdManager ad = Find<AdManager>();
            string[] parts = { "BtnLeft", "BtnRight", "BtnReturn", "BtnClose", "WordsClose", "Words" };
            // Lists the active parts in the fixed order of parts, joined by spaces.
            string Shown() { return string.Join(" ", parts.Where(n => s.Find(n).activeInHierarchy)); }
            // Opening the menu must hide every part and switch the ads in the listed order.
            // Closing must restore exactly what was shown and make the reverse ad calls, plus an
            // interstitial when one is expected.
            void Menu(string close, string shown, bool interstitial = true)
            {
                Assert.Equal(shown, Shown());
                ad.Calls.Clear();
                Tap("BtnMenu");
                Assert.True(s.Menu.activeSelf && s.Btn.menuCollider.GetComponent<Collider>().enabled);
                Assert.Equal("", Shown());
                Assert.Equal(new[] { "RectangleShow", "NendRectHide", "BannerHide:下段バナー", "BannerHide:下段Up中バナー", "BannerHide:上段バナー" }, ad.Calls);
                ad.Calls.Clear();
                Tap(close);
                Assert.False(s.Menu.activeSelf || s.Btn.menuCollider.GetComponent<Collider>().enabled);
                Assert.Equal(shown, Shown());
                var calls = new List<string> { "RectangleHide", "NendRectShow", "BannerShow:下段バナー", "BannerShow:上段バナー" };
                if (interstitial) calls.Add("InterstitialShow");
                Assert.Equal(calls, ad.Calls);
            }
            // the start's zoom with its words; the return button; the arrows in room 1; a zoom's close button
            Menu("BtnMenuClose", "WordsClose Words");
            Tap("WordsClose");
            Menu("MenuClose", "BtnReturn");
            Tap("BtnReturn");
            Menu("BtnMenuClose", "BtnLeft BtnRight");
            Tap("Gimmic_UpTest");
            Menu("MenuClose", "BtnClose Words");

            // rate 0: no interstitial; no ads: nothing switched
            PlayerPrefs.SetInt("show_interstitial_rate_menu", 0);
            Load("st2");
            ad = Find<AdManager>();
            Menu("BtnMenuClose", "WordsClose Words", false);
            AdManager.IsAd = false;
            ad.Calls.Clear();
            Tap("BtnMenu");
            Tap("BtnMenuClose");
            // With IsAd false, no ad calls are made at all, yet the shown parts still come back.
            Assert.Empty(ad.Calls);
            Assert.Equal("WordsClose Words", Shown());
            NoErrors();
        }
        finally
        {
            AdManager.IsAd = false;
        }
    }

    [Fact]
    public void EndingStepsToTheResultAndGoesHomeAndAnotherEndShowsItsTexts()
    {
        // These locals are filled by the ED builder so the test can reach the built widgets.
        UISprite fade = null, text = null, button = null;
        UI2DSprite bg = null;
        UI2DSprite[] results = null;
        tk2dSprite town = null;
        Ending ed = null;
        Order(("ED", () =>
        {
            Cams();
            Go("AdManager").AddComponent<AdManager>();
            town = Go("BgCastleTown").AddComponent<tk2dSprite>();
            town.color = A(0f);
            text = UI("EdText", 320, 300);
            text.spriteName = "ed_st_25_01";
            button = UI("AdbanceBtn", 560, 100, 100);
            button.GetComponent<Collider2D>().enabled = false;
            bg = UI<UI2DSprite>("ResultBg");
            results = new[] { UI<UI2DSprite>("BtnHome", 200, 300, 100), UI<UI2DSprite>("BtnReview", 440, 300, 100) };
            foreach (var w in results.Append(bg)) w.color = A(0f);
            foreach (var r in results) r.GetComponent<Collider2D>().enabled = false;
            fade = UI("Fade", w: 640);
            fade.gameObject.SetActive(false);
            ed = Go("Ending").AddComponent<Ending>();
            Set(ed, "fadeSprite", fade);
            Set(ed, "resultBtns", results);
            Set(ed, "resultBg", bg);
            Set(ed, "edText", text);
            Set(ed, "adbanceBtn", button);
            Set(ed, "bgCastleTown", town);
        }));
        Application.LoadLevel("ED");
        // After 1.5 s the ending music has started, one banner hide has been called with an empty
        // name, and the button is still off; by 1.6 s it is on and the fade has cleared.
        Engine.Run(1.5f);
        Assert.Equal(new[] { "ED_ループ" }, AudioController.MusicPlayed);
        Assert.Equal(new[] { "BannerHide:" }, Find<AdManager>().Calls);
        Assert.False(On(button));
        Engine.Run(0.1f);
        Assert.True(On(button));
        Assert.False(On(fade));
        Assert.Equal(0f, fade.color.a);

        // Presses 1 to 4 step the text from ed_st_25_02 to ed_st_25_05; each 1.3 s fade ends with
        // the town and the text at full alpha.
        for (int i = 1; i <= 4; i++)
        {
            Press(button, ed.AdbanceText);
            Assert.Equal("ed_st_25_0" + (i + 1), text.spriteName);
            Assert.False(On(button));
            Engine.Run(1.3f);
            Assert.Equal(1f, town.color.a);
            Assert.Equal(1f, text.color.a);
        }
        // The fifth press hides the button. By 1.2 s the text has faded out and the result
        // background is full. By 2.05 s the result buttons are full but their colliders stay off,
        // and they turn on after a further 0.2 s.
        Press(button, ed.AdbanceText);
        Assert.False(button.gameObject.activeSelf);
        Engine.Run(1.2f);
        Assert.Equal(0f, text.color.a);
        Assert.Equal(1f, bg.color.a);
        Engine.Run(0.85f);
        Assert.All(results, r => Assert.Equal(1f, r.color.a));
        Assert.DoesNotContain(results, On);
        Engine.Run(0.2f);
        Assert.All(results, r => Assert.True(On(r)));
        // Home keeps ED loaded for 0.3 s and reaches Title by 0.6 s.
        ed.OnPressHomeBtn();
        Engine.Run(0.3f);
        Assert.Equal("ED", Application.loadedLevelName);
        Engine.Run(0.3f);
        Assert.Equal("Title", Application.loadedLevelName);
        NoErrors();

        // AnotherEnd: the fade, then the logo and words, three texts 3.5 s apart, then the home button
        Engine.Reset();
        UILabel words = null;
        UISprite home = null;
        Engine.AddScene("AnotherEnd", () =>
        {
            Cams();
            home = UI("BtnHome", 320, 100);
            // The home button has only a 3D collider, so On checks that collider here.
            home.gameObject.AddComponent<BoxCollider>().enabled = false;
            UI("FadeAnime").gameObject.AddComponent<BoxCollider>();
            Go("Logo").AddComponent<tk2dSprite>();
            Go("Alice").AddComponent<tk2dSprite>();
            words = UI<UILabel>("WordsText", 320, 200, 0, Go("Words"));
            UI<UILabel>("AnnouncementText").enabled = false;
            Go("AnotherEnd").AddComponent<AnotherEnd>();
        });
        // A fixed hash makes the stats form fully known in advance.
        PlayerPrefs.SetString("hash", "1234567812345678");
        Application.LoadLevel("AnotherEnd");
        Engine.Step();
        // Loading is expected to set PlayName and send one request with clearstage 2.
        Assert.Equal("Third", PlayerPrefs.GetString("PlayName"));
        WWW stats = Assert.Single(WWW.Requests);
        Assert.Equal("http://game-server.example/araddin/clear_update.php", stats.url);
        Assert.Equal(new Dictionary<string, string> { { "hash", "1234567812345678" }, { "os", "1" }, { "clearstage", "2" } }, stats.form.fields);
        Assert.False(words.gameObject.activeInHierarchy);
        var seen = new List<string>();
        // Steps up to 800 frames, until the home button turns on, recording each distinct words
        // text in the order it first appears.
        for (int i = 0; i < 800 && !On(home); i++)
        {
            Engine.Step();
            if (words.gameObject.activeInHierarchy && words.text != null && !seen.Contains(words.text)) seen.Add(words.text);
        }
        Assert.Equal(new[] { "人々にまつり上げられ\n不思議の国の女王となりました。", "アリスの治めるようになった\n不思議の国は\nいつまでも、いつまでも栄えました。",
            "そしてアリスも\n不思議の国と共に\nいつまでも・・・" }, seen);
        // The home button turns on between 14 s and 15 s after the load.
        Assert.InRange(Time.timeSinceLevelLoad, 14f, 15f);
        Assert.False(On(GameObject.Find("FadeAnime").transform));
        NoErrors();
    }

    [Fact]
    public void InductionAskWindowOpensTheIconsPageOrClosesOnNoThanks()
    {
        Order(St1());
        Load("st1");
        GameObject ask = s.Find("InductionAskWindow");
        Transform go = s.Find("GoToPage").transform, no = s.Find("NoThank").transform;
        // The defence collider is expected to turn on with the window, so the icons behind it take
        // no taps.
        Collider defence = s.Btn.defenceCollier.GetComponent<Collider>();

        // icon 2: the window at once, its buttons after 0.2 s; the defence blocks the icons behind
        Tap("InductionIcon2", 0.1f);
        Assert.True(ask.activeSelf && defence.enabled);
        Assert.False(On(go) || On(no));
        // The window's buttons are still off, so a tap at GoToPage's screen point lands but opens
        // nothing.
        Assert.True(Engine.Tap(Engine.ScreenPoint(go.gameObject)));
        Assert.Empty(Engine.OpenedUrls);
        Engine.Run(0.1f);
        Assert.True(On(go) && On(no));
        // Icon 0 is tapped while the window is open; only icon 2's URL is opened afterwards.
        Assert.True(Engine.Tap(s.Find("InductionIcon0")));
        Tap("GoToPage");
        Assert.Equal(new[] { "https://apps.example/2" }, Engine.OpenedUrls);
        Assert.False(ask.activeSelf || defence.enabled || On(go) || On(no));

        // icon 1, then no thanks: closed, nothing opened
        Tap("InductionIcon1");
        Assert.True(ask.activeSelf);
        Tap("NoThank");
        Assert.False(ask.activeSelf || defence.enabled || On(go) || On(no));
        // No Thanks adds nothing, so the only opened URL is still icon 2's.
        Assert.Single(Engine.OpenedUrls);
        NoErrors();
    }

    // a stage scene's objects that the common builder leaves out: the clear buttons, a home button on the joint,
    // report and review buttons and a "MenuClose" in the menu, the induction icons and their ask window
    static void Extra(StageScene s)
    {
        // The clear button and the banner make up the clear screen that the btn_ buttons rely on.
        var clear = s.Add(null, "ClearBtn", 320, 640, "ui_clear", 200, 80, -10);
        var banner = s.Add(null, "BigBanner", 320, 800, "ui_big_banner", 300, 100, -10);
        // The banner's collider starts off; the test expects it on after its close button is
        // tapped.
        banner.GetComponent<Collider>().enabled = false;
        s.Add(null, "CloseBigBannerBtn", 520, 860, "ui_close", 60, 60, -11);
        s.Add(s.Joint, "btn_home", 0, -380, "ui_home", 200, 60);
        foreach (var (name, x) in new[] { ("BtnReport", -140f), ("BtnReview", 140f) })
            s.New(name, s.Menu, x, 240, 0).AddComponent<UISprite>().gameObject.AddComponent<BoxCollider2D>().size = new Vector2(200, 80);
        s.Add(s.Menu, "MenuClose", -220, 420, null, 100, 80);
        // Three icons 120 apart starting at x 140, each keeping its index in its name.
        var icons = Enumerable.Range(0, 3).Select(i => s.Add(null, "InductionIcon" + i, 140 + 120 * i, 540, "icon_" + i, 100, 100, -8)).ToArray();
        var ask = s.New("InductionAskWindow", null, 320, 480, -30);
        var btns = new[] { ("GoToPage", -100f), ("NoThank", 100f) }.Select(b =>
        {
            var go = s.New(b.Item1, ask, b.Item2, -60, 0);
            go.AddComponent<BoxCollider2D>().size = new Vector2(160, 160);
            // The ask buttons start with their colliders off; the test expects them on 0.2 s after
            // the window opens.
            go.GetComponent<Collider2D>().enabled = false;
            return go.AddComponent<UI2DSprite>();
        }).ToArray();
        // The window starts hidden and the induction icons open it.
        ask.SetActive(false);
        // The stage number is expected to be added to this base as a stage query parameter.
        s.Find("Hint").GetComponent<AdWebViewMenu>().UrlAdWebViewMenu = "https://hint.example/";
        // The UI manager's private fields are written through Set, and each URL in iconURL matches
        // the icon with the same index.
        Set(s.UI, "clearBtns", new[] { clear, banner });
        Set(s.UI, "inductionIcon", icons);
        Set(s.UI, "inductionAskWindow", ask.AddComponent<UISprite>());
        Set(s.UI, "inductionBtn", btns);
        Set(s.UI, "iconURL", new[] { "https://apps.example/0", "https://apps.example/1", "https://apps.example/2" });
    }

    /// <summary>
    /// st1 combines the stage-1 objects and Extra.
    /// </summary>
    static (string, Action) St1() { return ("st1", Stage<Stage1>(1, s => { Stage1Objects(s); Extra(s); })); }

    /// <summary>
    /// Two seconds let the stage's start finish, and s is refreshed because every load builds a new
    /// scene.
    /// </summary>
    void Load(string stage)
    {
        Application.LoadLevel(stage);
        Engine.Run(2f);
        s = Scene;
    }
}
