/*
 * Tests the program's service components by building objects directly or through registered
 * scenes, stepping frames with Engine, then checking PlayerPrefs, log lines, WebViewObject URLs
 * and margins, and component state. The constructor resets Engine before every test. Reflection
 * helpers write and read private fields by name. Add, Cam and Box create positioned GameObjects
 * that the tests arrange around cameras. Margins compares a WebViewObject's four insets in left,
 * top, right, bottom order, so many tests reduce a layout to four numbers derived from a
 * renderer's box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Gravity = AdSetting.WebView.Gravity;

// Services and helpers: settings download, ads, push, survey, sound, fade, older scene changer,
// texture scroll, toolbar. Nothing reaches the network: the stand-ins record what was asked.
public class ServicesTests
{
    /// <summary>
    /// Covers public and private instance members, so the helpers can reach private serialized
    /// fields and private members such as Select_Secene and Save.
    /// </summary>
    const BindingFlags BF = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// xUnit creates a new instance for each test, so Engine's shared state is reset before every
    /// test runs.
    /// </summary>
    public ServicesTests() { Engine.Reset(); }

    /// <summary>
    /// Target for EventDelegate in the ObjectLiner test: the delegate names the private Hit method,
    /// and n counts how many times it ran.
    /// </summary>
    class Counter : MonoBehaviour { public int n; void Hit() { n++; } }

    static void Set(object o, string f, object v) { SceneBuilder.Set(o, f, v); }
    /// <summary>
    /// Converts the int to the field's own enum type, read by reflection, so a test can set an enum
    /// field without naming its type; for example, 1 on AdWebViewIcon's os field.
    /// </summary>
    static void SetEnum(object o, string f, int v) { Set(o, f, Enum.ToObject(o.GetType().GetField(f, BF).FieldType, v)); }
    /// <summary>
    /// Reads a field by name, public or private; an unknown name makes GetField return null, and
    /// the call then throws.
    /// </summary>
    static object Get(object o, string f) { return o.GetType().GetField(f, BF).GetValue(o); }
    /// <summary>
    /// Matches a substring against every logged line, for entries whose exact prefix or wording
    /// around the key part does not matter.
    /// </summary>
    static bool Logged(string s) { return Engine.Log.Exists(l => l.Contains(s)); }
    /// <summary>
    /// Registers the builder and loads the scene at once, so the objects made in build go through a
    /// scene load.
    /// </summary>
    static void Scene(string name, Action build) { Engine.AddScene(name, build); Application.LoadLevel(name); }

    static T Add<T>(string name, float x = 0, float y = 0, GameObject parent = null) where T : Component
    {
        // Creates a named GameObject, parents it when asked, places it at local (x, y, 0) and
        // returns the added component.
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go.AddComponent<T>();
    }

    static Camera Cam(string name, float x = 0, float y = 0)
    {
        var c = Add<Camera>(name, x, y);
        // Tagged MainCamera so that lookups of the main camera find this one.
        c.gameObject.tag = "MainCamera";
        return c;
    }

    static Renderer Box(string name, float x, float y, float w, float h)
    {
        var r = Add<Renderer>(name, x, y);
        // The size sets the renderer's bounds; the WebView margins checked below are derived from
        // these bounds.
        r.size = new Vector3(w, h, 0);
        return r;
    }

    static WebViewObject Web(string name) { return GameObject.Find(name).GetComponent<WebViewObject>(); }

    /// <summary>
    /// Tuples compare element by element, so a failure shows all four insets at once.
    /// </summary>
    static void Margins(WebViewObject w, int l, int t, int r, int b) { Assert.Equal((l, t, r, b), (w.Left, w.Top, w.Right, w.Bottom)); }

    static SoundManager Sound()
    {
        var s = Add<SoundManager>("SoundManager");
        // Each entry's clip is set through reflection, and its volume is the level the manager
        // applies on a frame, as checked after Engine.Step in the sound test.
        BGM Bgm(string n, float v) { var b = new BGM { volume = v }; Set(b, "clip", new AudioClip(n)); return b; }
        SE Se(string n, float v) { var e = new SE { volume = v }; Set(e, "clip", new AudioClip(n)); return e; }
        // Two BGM and two SE entries: PlayBGM and PlaySE look these names up, and the tests assert
        // the volumes 0.8, 0.3 and 0.6.
        Set(s, "bgm_list", new[] { Bgm("Title", 0.5f), Bgm("Stage", 0.8f) });
        Set(s, "se_list", new[] { Se("Btn", 0.3f), Se("Door", 0.6f) });
        return s;
    }

    [Fact]
    public void LoadXmlStoresItsDefaultsWhenTheDownloadFailsAndWaitsOutItsLag()
    {
        // With updateRag at -15, the test expects a reload straight after the first load to skip
        // the update, and a load whose getSettingXmlTime is 16 minutes old to run it.
        Scene("xml", () => Add<LoadXml>("LoadXml").updateRag = -15);
        Assert.True(Logged("XMLFilePath------------>https://settings.example/app/init_and.php?version=103"));
        // The download fails, so the values checked next are the defaults the component stores on
        // failure.
        Assert.Contains("Error: LoadXML Error", Engine.Log);
        Assert.Equal(("adon", "imobile", "nend"), (PlayerPrefs.GetString("adEnable"), PlayerPrefs.GetString("Interstitialmode"), PlayerPrefs.GetString("BannerMode")));
        // HasKey together with a fallback of 9 shows that actadRate was written as 0, not merely
        // left absent.
        Assert.True(PlayerPrefs.HasKey("actadRate") && PlayerPrefs.GetInt("actadRate", 9) == 0);
        Assert.StartsWith("https://play.google.com/", PlayerPrefs.GetString("reviewurl"));

        // Values changed by hand show whether the next load overwrites them.
        PlayerPrefs.SetString("adEnable", "adoff");
        PlayerPrefs.SetString("reviewurl", "kept");
        Application.LoadLevel("xml");
        // A reload right away stays within the lag, so the hand-set adoff survives.
        Assert.Contains("Log:  LoadXml:dont update", Engine.Log);
        Assert.Equal("adoff", PlayerPrefs.GetString("adEnable"));

        PlayerPrefs.SetString("getSettingXmlTime", DateTime.Now.AddMinutes(-16).ToString());
        Application.LoadLevel("xml");
        // Once the lag has passed, adEnable gets its default again, while the reviewurl that
        // already exists is left as it was.
        Assert.Equal(("adon", "kept"), (PlayerPrefs.GetString("adEnable"), PlayerPrefs.GetString("reviewurl")));
    }

    [Fact]
    public void ActPackageShowsByItsSettingsAndItsWebViewFitsItsRenderer()
    {
        PlayerPrefs.SetString("adEnable", "adon");
        PlayerPrefs.SetInt("actadRate", 10);
        // The ad camera sits at x 100, and the margins below are measured from it.
        Add<AdManager>("AdManager").AdCamera = Add<Camera>("AdCamera", 100, 0);
        var frame = new GameObject("Frame");
        // The frame starts hidden, so Display has to activate it.
        frame.SetActive(false);
        var view = Box("ActWebView", 300, 400, 200, 100).gameObject.AddComponent<ActWebView>();
        var pack = Add<ActPackage>("ActPackage");
        pack.frame = frame;
        pack.actwebview = view;
        // One frame lets ActWebView and ActPackage start and create the WebViewObject.
        Engine.Step();
        var w = view.GetComponent<WebViewObject>();
        Assert.Equal("http://ads.example/adapi/adview.php?os=android&version=103", w.Url);
        // The view's 200 × 100 box sits at (300, 400), with the ad camera at x 100, on a 640 × 960
        // screen: left = 300 − 100 − 100 = 100, right = 640 − 300 = 340, top = 960 − (400 + 50) =
        // 510, bottom = 400 − 50 = 350.
        Margins(w, 100, 510, 340, 350);

        Assert.True(pack.EnableDisplay());
        pack.Display();
        Assert.True(frame.activeSelf && w.Visible);
        pack.Close();
        Assert.False(frame.activeSelf || w.Visible);

        // A rate of 0 blocks display and logs why; the adoff case that follows blocks it even with
        // a non-zero rate.
        PlayerPrefs.SetInt("actadRate", 0);
        Assert.False(Add<ActPackage>("Rate0").EnableDisplay());
        Assert.True(Logged("ActAd: dont Displayed"));
        PlayerPrefs.SetString("adEnable", "adoff");
        PlayerPrefs.SetInt("actadRate", 10);
        Assert.False(Add<ActPackage>("AdOff").EnableDisplay());
    }

    [Fact]
    public void WebViewBannersAndIconsLoadTheirUrlsAtTheirMargins()
    {
        var cam = Cam("Main Camera");
        // The tk2dCamera sits on the camera that BannerInit receives.
        cam.gameObject.AddComponent<tk2dCamera>();
        var top = Add<AdWebViewBanner>("Top");
        // With automaticDisplay true the banner shows at once; the bottom banner below, created
        // without it, stays hidden until Show.
        top.BannerInit(cam, new AdSetting.WebView.BannerList { gravity = Gravity.TOP, automaticDisplay = true, type = "h" }, 1f);
        var w = top.GetComponent<WebViewObject>();
        Assert.Equal("http://ads.example/adapi/header.php?aid=YOUR_AD_ID&type=h", w.Url);
        // a 320 x 50 banner (ratio 1) centred on the 640 screen
        Margins(w, 160, 0, 160, 910);
        Assert.True(w.Visible);
        var bottom = Add<AdWebViewBanner>("Bottom");
        bottom.BannerInit(cam, new AdSetting.WebView.BannerList { gravity = Gravity.BOTTOM, type = "f" }, 2f);
        w = bottom.GetComponent<WebViewObject>();
        Assert.Equal("http://ads.example/adapi/footer.php?aid=YOUR_AD_ID&type=f", w.Url);
        // Ratio 2 makes the footer 640 × 100: it fills the width, so left and right are 0, and top
        // = 960 − 100 = 860.
        Margins(w, 0, 860, 0, 0);
        Assert.False(w.Visible);
        bottom.Show();
        Assert.True(w.Visible);
        var rect = Add<AdWebViewBanner>("Rect");
        // A default BannerList still produces the rectangle URL, which carries no type parameter.
        rect.RectangleInit(cam, new Bounds(new Vector3(320, 480, 0), new Vector3(300, 250, 0)), new AdSetting.WebView.BannerList(), 1f);
        w = rect.GetComponent<WebViewObject>();
        Assert.Equal("http://ads.example/adapi/rectangle.php?aid=YOUR_AD_ID", w.Url);
        Margins(w, 405, 355, 535, 855);

        // icons: URL from os, aid, device and the base object's width; margins from its bounds
        PlayerPrefs.SetFloat("DpiRatio", 1.5f);
        PlayerPrefs.SetString("Device", "SO01");
        // IconBase is 100 × 100 at (200, 300). The iconsize is 100 × DpiRatio 1.5 = 150, while the
        // margins use the unscaled box: left 150, right 640 − 250 = 390, top 960 − 350 = 610,
        // bottom 250.
        Box("IconBase", 200, 300, 100, 100);
        var icon = Add<AdWebViewIcon>("AdWebViewIcon");
        SetEnum(icon, "os", 1);
        icon.AID = 7;
        icon.automaticDisplay = true;
        icon.UrlAdWebViewIcon = "http://ads.example/icon";
        icon.WebIconDisp("IconBase");
        // A second WebIconDisp call on the existing view still leaves a single query string in the
        // URL.
        icon.WebIconDisp("IconBase");
        w = Web("webViewObjectIcon");
        Assert.Equal("http://ads.example/icon?bkcolor=000000&os=1&aid=7&device=SO01&iconsize=150", w.Url);
        Margins(w, 150, 610, 390, 250);
        Assert.True(w.Visible);
        icon.VisibilityOff();
        Assert.False(w.Visible);
        // iconDestory removes the view object; the destroy takes effect on the next step, after
        // which Find returns null.
        icon.iconDestory();
        Engine.Step();
        Assert.Null(GameObject.Find("webViewObjectIcon"));
        // shown again after its destroy: the same address, one query string
        icon.WebIconDisp("IconBase");
        Assert.Equal("http://ads.example/icon?bkcolor=000000&os=1&aid=7&device=SO01&iconsize=150", Web("webViewObjectIcon").Url);
        icon.iconDestory();
        Engine.Step();

        // ActiconBase, 60 wide, gives iconsize 60 × 1.5 = 90. ActbanaBase, 400 × 80 at (320, 100),
        // gives iconsize 600 and margins 120, 820, 120, 60.
        Box("ActiconBase", 100, 100, 60, 60);
        Box("ActbanaBase", 320, 100, 400, 80);
        var act = Add<ActAdWebViewIcon>("ActAdWebViewIcon");
        act.AID = 8;
        act.UrlAdWebViewIcon = "i";
        var bana = Add<ActAdWebViewbana>("ActAdWebViewbana");
        SetEnum(bana, "os", 2);
        bana.UrlAdWebViewbana = "b";
        // Both components show themselves on their first frame without a WebIconDisp call; fields
        // left unset appear as os=0 on the icon and aid=0 on the banner.
        Engine.Step();
        Assert.Equal("i?bkcolor=000000&os=0&aid=8&device=SO01&iconsize=90", Web("webViewObjectIcon").Url);
        w = Web("webViewObjectbana");
        Assert.Equal("b?bkcolor=000000&os=2&aid=0&device=SO01&iconsize=600", w.Url);
        Margins(w, 120, 820, 120, 60);
        // VisibilityOn on the banner shows only its own view; the icon's view stays hidden.
        bana.VisibilityOn();
        Assert.True(w.Visible && !Web("webViewObjectIcon").Visible);
        act.iconDestory();
        bana.iconDestory();
        Engine.Step();
        // After the destroy and a step, WebIconDisp rebuilds each view with the same URL as
        // before.
        act.WebIconDisp();
        bana.WebIconDisp();
        Assert.Equal("i?bkcolor=000000&os=0&aid=8&device=SO01&iconsize=90", Web("webViewObjectIcon").Url);
        Assert.Equal("b?bkcolor=000000&os=2&aid=0&device=SO01&iconsize=600", Web("webViewObjectbana").Url);
    }

    [Fact]
    public void InstalCheckKeepsOneHashAndBannerAnchorSitsUnderTheBannerGap()
    {
        var check = Add<InstalCheck>("InstalCheck");
        Engine.Step();
        string hash = PlayerPrefs.GetString("hash");
        // The hash is stored on the first frame as a 16-digit number with no leading zero.
        Assert.Matches("^[1-9][0-9]{15}$", hash);
        var w = check.GetComponent<WebViewObject>();
        Assert.Equal("http://ads.example/adapi/access_a.php?aid=YOUR_AD_ID", w.Url);
        Margins(w, 640, 1, 1, 960);
        Assert.True(w.Visible);
        // A second instance with its check switched off leaves the stored hash unchanged.
        Add<InstalCheck>("Again").インストールチェック = false;
        Engine.Step();
        Assert.Equal(hash, PlayerPrefs.GetString("hash"));
        // Destroying the owner hides its WebViewObject by the next frame.
        UnityEngine.Object.Destroy(check.gameObject);
        Engine.Step();
        Assert.False(w.Visible);

        // The sprite anchor follows MainCamera at y 200 and lands 880 above it; the NGUI anchor
        // follows UICamera at y −500 and lands 80 above it.
        PlayerPrefs.SetInt("ToolPos", 30);
        Cam("MainCamera", 0, 200);
        Add<Camera>("UICamera", 0, -500);
        var sprite = Add<BannerAnchor>("Sprite", 70, 0);
        var ngui = Add<BannerAnchor>("NGUI", 70, 0);
        ngui.type = BannerAnchor.Type.NGUI;
        ngui.point = BannerAnchor.Point.BottomCenter;
        Engine.Step();
        Assert.Equal(new Vector3(70, 1080, 0), sprite.transform.position);
        Assert.Equal(new Vector3(70, -420, 0), ngui.transform.position);
        // A sprite anchor moved by hand is put back on the next frame, so it is placed every frame
        // and not only at start.
        sprite.transform.position = Vector3.zero;
        Engine.Step();
        Assert.Equal(1080f, sprite.transform.position.y);
    }

    [Fact]
    public void ObjectLinerReachesItsTargetInItsTimeThenRunsItsEventsOnce()
    {
        Counter hits = null;
        ObjectLiner constant = null, curve = null;
        // Each liner gets the target, a time of 1 s and a call to Counter.Hit; AddEventDelegate is
        // read without being added, so it comes with ObjectLiner.
        ObjectLiner Liner(string name, Transform target)
        {
            var l = Add<ObjectLiner>(name);
            Set(l, "target_obj", target);
            Set(l, "time", 1f);
            l.GetComponent<AddEventDelegate>()._event.Add(new EventDelegate(hits, "Hit"));
            return l;
        }
        Scene("liner", () =>
        {
            hits = Add<Counter>("Counter");
            var target = Add<Transform>("Target", 100, 200);
            constant = Liner("Constant", target);
            curve = Liner("Curve", target);
            curve.type = ObjectLiner.AnimationTyoe.Curve;
            Set(curve, "curve", AnimationCurve.EaseInOut(0, 0, 1, 1));
        });
        Engine.Run(0.2f);
        // At 0.2 of 1 s, the constant liner is at 100 × 0.2 = 20. The EaseInOut curve gives
        // 3(0.2)² − 2(0.2)³ = 0.104, which places the other liner at about 10.4.
        Assert.InRange(constant.transform.position.x, 19f, 21f);
        Assert.InRange(curve.transform.position.x, 9.5f, 11.5f);
        Assert.Equal(0, hits.n);
        Engine.Run(1f);
        Assert.Equal(new Vector3(100, 200, 0), constant.transform.position);
        Assert.Equal(new Vector3(100, 200, 0), curve.transform.position);
        // Each liner fires its event once on arrival and then disables itself, so running past the
        // end adds no further hits.
        Assert.Equal(2, hits.n);
        Assert.False(constant.enabled || curve.enabled);
    }

    [Fact]
    public void TheGameAsksForAnAdWhenItComesBackFromAPause()
    {
        StageScene s = SceneBuilder.Load<Stage1>(1, SceneBuilder.Stage1Objects);
        var ad = Singleton<AdManager>.Instance;
        Engine.Pause(true);
        // Pausing alone requests no ad; the request comes on resume, exactly once.
        Assert.DoesNotContain("GoodAdShow", ad.Calls);
        Engine.Pause(false);
        Assert.Single(ad.Calls, c => c == "GoodAdShow");
    }

    [Fact]
    public void GPushStartsGrowthPushOnlyWithAnApplicationId()
    {
        GrowthPush.Calls.Clear();
        // Only the android entry carries values; the test expects its applicationId parsed to the
        // int 4321, with the secret and senderId passed through.
        GPush.Account Account(string id) { return new GPush.Account { android = new GPush.Param { applicationId = id, secret = "s3", senderId = "99" }, ios = new GPush.Param() }; }
        Scene("push", () => Set(Add<GPush>("GPush"), "account", Account("4321")));
        Assert.Equal(new[] { "Initialize", "TrackEvent:Launch", "SetDeviceTags", "ClearBadge" }, GrowthPush.Calls);
        Assert.Equal((4321, "s3", GrowthPush.Environment.PRODUCTION, true, "99"),
            (GrowthPush.ApplicationId, GrowthPush.Secret, GrowthPush.Env, GrowthPush.DebugMode, GrowthPush.SenderId));

        GrowthPush.Calls.Clear();
        // A non-numeric applicationId makes GPush skip GrowthPush entirely and log an error
        // instead.
        Scene("nopush", () => Set(Add<GPush>("GPush"), "account", Account("none")));
        Assert.Empty(GrowthPush.Calls);
        Assert.Contains("Error: Pushのパラメータが不明です！修正して下さい！", Engine.Log);
    }

    [Fact]
    public void SurveyOpensFromTestAndEachButtonLeavesItsState()
    {
        var q = Add<AppliQuestionnaire>("AppliQuestionnaire");
        q.gameObject.SetActive(false);
        var test = Add<Test>("Test");
        test.answer = q;
        string State() { return PlayerPrefs.GetString("Questionnaire"); }
        test.OnAnswer();
        Assert.True(q.gameObject.activeSelf);
        Assert.False(test.gameObject.activeSelf);
        // Later and Close both record Later, and NoAnswer records NoAnswer; each press hides the
        // survey, so IsActive is set again before every press.
        foreach (var (press, state) in new (Action, string)[] { (q.OnLaterAnswer, "Later"), (q.OnClose, "Later"), (q.OnNoAnswer, "NoAnswer") })
        {
            q.IsActive = true;
            press();
            Assert.Equal(state, State());
            Assert.False(q.gameObject.activeSelf);
        }
        q.IsActive = true;
        PlayerPrefs.SetString("hash", "123");
        q.OnAnswer();
        Assert.True(q.gameObject.activeSelf);
        // The posted data is built from the stored hash. The survey stays up until the next frame,
        // when the state becomes Transmitted and the survey hides.
        q.OnTransmission();
        Assert.Contains("Log: Data--->hash=123&answer=Answer", Engine.Log);
        Assert.True(q.gameObject.activeSelf);
        Engine.Step();
        Assert.Equal("Transmitted", State());
        Assert.False(q.gameObject.activeSelf);
    }

    [Fact]
    public void SoundManagerKeepsOneInstanceAndPlaysStopsAndMutesItsSources()
    {
        SoundManager second = null;
        // Both scenes build a SoundManager. After loading b, the one built there compares as null,
        // and the first one survives as the singleton.
        Engine.AddScene("a", () => Sound());
        Engine.AddScene("b", () => second = Sound());
        Application.LoadLevel("a");
        var sm = Singleton<SoundManager>.Instance;
        Application.LoadLevel("b");
        Assert.True(sm != null && second == null);
        Assert.Same(sm, Singleton<SoundManager>.Instance);
        AudioSource[] src = sm.gameObject.GetComponents<AudioSource>();
        // The manager holds six AudioSources; the test uses the first for BGM and the following
        // ones for sound effects.
        Assert.Equal(6, src.Length);
        AudioSource bgm = src[0];

        sm.PlayBGM("Title", false);
        // Asking again for the BGM already playing keeps it as it is, so loop stays false from the
        // first call.
        sm.PlayBGM("Title");
        Assert.Equal(("Title", true, false), (bgm.clip.name, bgm.isPlaying, bgm.loop));
        // An unknown name logs a warning and leaves the current clip in place.
        sm.PlayBGM("Nope");
        Assert.Contains("Warning: BGMName \"Nope\" Not Found", Engine.Log);
        Assert.Equal("Title", bgm.clip.name);
        sm.PauseBGM();
        Assert.False(bgm.isPlaying);
        sm.PlayBGM("Stage");
        Assert.Equal(("Stage", true, true), (bgm.clip.name, bgm.isPlaying, bgm.loop));

        sm.PlaySE("Btn");
        sm.PlaySE("Door");
        // StopSE frees Btn's source, so the next PlaySE("Btn") fills source 1 again, Door stays on
        // source 2 and source 3 stays empty.
        sm.StopSE("Btn");
        Assert.False(sm.IsPlaySE("Btn"));
        sm.PlaySE("Btn");
        Assert.Equal(("Btn", "Door", null), (src[1].clip.name, src[2].clip.name, src[3].clip));
        Assert.True(sm.IsPlaySE("Btn") && sm.IsPlaySE("Door"));
        sm.StopAllSE();
        Assert.False(sm.IsPlaySE("Btn") || sm.IsPlaySE("Door"));

        // Volumes are applied on a frame: 0.8 from Stage for BGM, and 0.3 and 0.6 from the SE
        // entries. Setting both mute flags drops every source to 0 on the next frame.
        Engine.Step();
        Assert.Equal((0.8f, 0.3f, 0.6f), (bgm.volume, src[1].volume, src[2].volume));
        sm.bgm_mute = sm.se_mute = true;
        Engine.Step();
        Assert.All(src, s => Assert.Equal(0f, s.volume));
        sm.StopBGM();
        Assert.False(bgm.isPlaying);
    }

    [Fact]
    public void FadeManagerFadesAcrossALoadAndShowsLoadingDots()
    {
        UISprite fade = null, loading = null;
        UILabel label = null, dots = null;
        Engine.AddScene("f1", () =>
        {
            var fm = Add<FadeManager>("FadeManager");
            // Kept across loads, so the fade can carry on after f2 replaces f1.
            UnityEngine.Object.DontDestroyOnLoad(fm);
            // Each child is parented to the manager and starts inactive.
            T Child<T>(string n) where T : Component { var c = Add<T>(n, 0, 0, fm.gameObject); c.gameObject.SetActive(false); return c; }
            Set(fm, "ngui", fade = Child<UISprite>("Fade"));
            Set(fm, "nowloading", loading = Child<UISprite>("NowLoading"));
            Set(fm, "nowloading_label", label = Child<UILabel>("NowLoadingLabel"));
            Set(fm, "nowloading_dot", dots = Child<UILabel>("Dots"));
            dots.text = "";
        });
        Engine.AddScene("f2", () => { });
        Application.LoadLevel("f1");
        var fader = Singleton<FadeManager>.Instance;
        Assert.Equal(50, fader.GetComponent<UIPanel>().depth);

        // SetActive with an alpha shows the fade sprite at that alpha; false hides it.
        FadeManager.SetActive(true, 0.4f);
        Assert.True(fade.gameObject.activeSelf);
        Assert.Equal(0.4f, fade.color.a);
        FadeManager.SetActive(false, 0f);
        Assert.False(fade.gameObject.activeSelf);

        // 0.2 s out and 0.2 s in: at 0.1 s the fade is partway and f1 is still loaded; by 0.3 s f2
        // is loaded with the fade still up; 0.4 s later the fade is clear and hidden.
        fader.LoadLevel("f2", 0.2f, 0.2f);
        Engine.Run(0.1f);
        Assert.InRange(fade.color.a, 0.3f, 0.7f);
        Assert.Equal("f1", Application.loadedLevelName);
        Engine.Run(0.2f);
        Assert.Equal("f2", Application.loadedLevelName);
        Assert.True(fade.gameObject.activeSelf);
        Engine.Run(0.4f);
        Assert.Equal(0f, fade.color.a);
        Assert.False(fade.gameObject.activeSelf);

        FadeManager.LoadingStart();
        Assert.True(loading.gameObject.activeSelf && label.gameObject.activeSelf);
        var seen = new List<string>();
        // Over 25 frames one dot is added every five frames, up to four, then the text wraps to
        // empty: entries 2, 3, 8, 13, 18 and 23 of seen read "", ".", "..", "...", "...." and "".
        for (int i = 0; i < 25; i++) { Engine.Step(); seen.Add(dots.text); }
        Assert.Equal(new[] { "", ".", "..", "...", "....", "" }, new[] { seen[2], seen[3], seen[8], seen[13], seen[18], seen[23] });
        // Stopping clears the dots and hides both the loading sprite and its label.
        FadeManager.LoadingStop();
        Engine.Run(0.2f);
        Assert.Equal("", dots.text);
        Assert.False(loading.gameObject.activeSelf || label.gameObject.activeSelf);
    }

    [Fact]
    public void SeceneChangeSavesSelectsRetriesAndGoesOnAfterItsFade()
    {
        SeceneChange sc = null;
        // Every stage scene gets a SoundManager, the FadeAnime sprite and a fresh SeceneChange, so
        // sc always refers to the latest loaded scene's instance.
        foreach (string n in new[] { "st1", "st2", "st3", "st4" })
            Engine.AddScene(n, () => { Sound(); Add<tk2dSprite>("FadeAnime"); sc = Add<SeceneChange>("SeceneChange"); });
        // The private Select_Secene coroutine and Save are reached through reflection with BF.
        void Select(string st) { sc.StartCoroutine((IEnumerator)typeof(SeceneChange).GetMethod("Select_Secene", BF).Invoke(sc, new object[] { st })); }
        void Save() { typeof(SeceneChange).GetMethod("Save", BF).Invoke(sc, null); }
        PlayerPrefs.SetInt("ClearStage", 1);
        Application.LoadLevel("st1");
        Engine.Step();
        // the saved count is the one used
        Assert.Equal(new[] { "Log: お前のクリアしたステージ数は1", "Log: お前のクリアしたステージ数は1" }, Engine.Log.FindAll(l => l.Contains("クリアしたステージ数")));
        // Saving on st1 keeps 1; the later saves on st2 and st3 give 2 and 3.
        Save();
        Assert.Equal(1, PlayerPrefs.GetInt("ClearStage"));

        var fadeAnime = GameObject.Find("FadeAnime").GetComponent<tk2dSprite>();
        // Next_Secene fades FadeAnime in: at 1.5 s its alpha is about 0.5 and st1 is still loaded;
        // by 3.1 s st2 is loaded.
        sc.StartCoroutine("Next_Secene");
        Engine.Run(1.5f);
        Assert.InRange(fadeAnime.color.a, 0.45f, 0.55f);
        Assert.Equal("st1", Application.loadedLevelName);
        Engine.Run(1.6f);
        Assert.Equal("st2", Application.loadedLevelName);

        var before = sc;
        Engine.Step();
        Save();
        Assert.Equal(2, PlayerPrefs.GetInt("ClearStage"));
        // Retry reloads the same stage, so the level name stays st2 while sc becomes a new
        // instance.
        sc.StartCoroutine("Retry_Secene");
        Engine.Run(3.1f);
        Assert.Equal("st2", Application.loadedLevelName);
        Assert.NotSame(before, sc);

        Engine.Step();
        // With ClearStage at 2, st4 is not loaded even though the button sound plays, while st3 is
        // loaded.
        Select("st4");
        Assert.True(Singleton<SoundManager>.Instance.IsPlaySE("Btn"));
        Engine.Run(0.5f);
        Assert.Equal("st2", Application.loadedLevelName);
        Select("st3");
        Engine.Run(0.5f);
        Assert.Equal("st3", Application.loadedLevelName);
        Engine.Step();
        Save();
        Assert.Equal(3, PlayerPrefs.GetInt("ClearStage"));

        // with all ten cleared, Next from an early stage still goes on
        PlayerPrefs.SetInt("ClearStage", 10);
        // Next from st3 loads st4 even with the count at 10.
        sc.StartCoroutine("Next_Secene");
        Engine.Run(3.1f);
        Assert.Equal("st4", Application.loadedLevelName);

        // its select button goes to the stage select
        Engine.AddScene("StageSelect", () => Sound());
        // StageSelect is registered first, so the Select coroutine has a scene to load.
        Engine.Step();
        sc.StartCoroutine("Select");
        Engine.Run(0.5f);
        Assert.Equal("StageSelect", Application.loadedLevelName);
    }

    [Fact]
    public void TextureOffsetScrollsAndWrapsAndToolBarManagerFindsItsToolbars()
    {
        // With FrameTime 0.25, each step moves the offset by speed × 0.25 / 100 with the sign
        // flipped, that is x by −0.5 and y by +0.25; each axis returns to 0 on reaching a whole
        // unit.
        Engine.FrameTime = 0.25f;
        var sky = Add<GlobalTextureOffset>("Sky");
        var r = sky.gameObject.AddComponent<Renderer>();
        Set(sky, "speed", new Vector2(200, -100));
        // Bare has no Renderer: it disables itself, and no exception is logged.
        var bare = Add<GlobalTextureOffset>("Bare");
        var seen = new List<Vector2>();
        for (int i = 0; i < 4; i++) { Engine.Step(); seen.Add(r.material.GetTextureOffset("_MainTex")); }
        Assert.Equal(new[] { new Vector2(-0.5f, 0.25f), new Vector2(0, 0.5f), new Vector2(-0.5f, 0.75f), new Vector2(0, 0) }, seen);
        Assert.False(bare.enabled);
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Exception"));

        Cam("Main Camera");
        var bottom = new GameObject("BottomToolbar");
        var top = new GameObject("TopToolbar");
        var bar = Add<ToolBarManager>("ToolBarManager");
        // The toolbars are found by name once the manager is added, and its private fields hold
        // those exact objects.
        Assert.Same(bottom, Get(bar, "bottomToolbar"));
        Assert.Same(top, Get(bar, "topToolBar"));
    }
}
