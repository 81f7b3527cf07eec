using System;
using System.Linq;
using UnityEngine;
using Xunit;

// What the stage tests share: the stage scene loaded from its start, its texts, what it shows, and taps through PlayerAction.
public abstract class StageTest
{
    protected StageScene s;
    protected SerifText st, common;

    // scene "stN" (the only one registered) with the stage's own objects, and its first 2 s
    protected void Load<T>(int n, Action<StageScene> own) where T : GameManager
    {
        s = SceneBuilder.Load<T>(n, own);
        // Stage texts are indexed from 0, so stage n reads entry n - 1.
        st = s.Serif.p_gameData.p_serifData.p_stageSerif[n - 1];
        common = s.Serif.p_gameData.p_serifData.p_commomSerif;
        Engine.Run(2f);
    }

    protected string Said { get { return s.Serif.wordsText.text; } }
    protected string St(int i) { return st.p_shortTextData[i].p_shortSerif; }
    protected string Common(int i) { return common.p_shortTextData[i].p_shortSerif; }
    protected string[] Conv(int i) { return st.p_conversation[i].p_longSerif; }
    protected string Sprite(string name) { return s.Find(name).GetComponent<tk2dSprite>().GetCurrentSpriteDef().name; }
    protected bool Active(string name) { return s.Find(name).activeSelf; }
    protected bool On(string name) { return s.Find(name).GetComponent<Collider>().enabled; }
    protected bool Shown(string name) { return s.Find(name).GetComponent<Renderer>().enabled; }
    /// <summary>
    /// A view counts as open only at exactly y 480; at any other height it is closed.
    /// </summary>
    protected bool Open(string view) { return s.Find(view).transform.position.y == 480f; }
    protected float Alpha(string name) { return s.Find(name).GetComponent<tk2dSprite>().color.a; }
    // the item shown in box k (1-4), "-" if none
    protected string Held(int k) { return Shown("UseItem" + k) ? Sprite("UseItem" + k) : "-"; }
    /// <summary>
    /// The clear is read back from PlayerPrefs under ClearStage plus the stage number, and must
    /// equal Clear.
    /// </summary>
    protected bool Cleared { get { return PlayerPrefs.GetString("ClearStage" + s.N) == "Clear"; } }
    // nothing the game did on the way logged an error or threw
    protected static void NoErrors() { Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error") || l.StartsWith("Exception")); }
    // the clear is saved and nothing on the way logged an error
    protected void Done()
    {
        Assert.True(Cleared);
        NoErrors();
    }

    // a tap on the object's centre, which must be on screen, and the frames after it; true when PlayerAction's hit test reached it
    protected bool Hit(string name, float wait = 0.5f)
    {
        // Only log lines written from this tap on are searched.
        int from = Engine.Log.Count;
        Assert.True(Engine.Tap(s.Find(name)), name + " is off screen");
        // The trailing " (" stops a name from matching a longer one, such as BtnClose inside
        // BtnClose2.
        bool hit = Engine.Log.Skip(from).Any(l => l.Contains("Hit Name =======" + name + " ("));
        // The hit is decided before the wait, from the tap's own log lines.
        Engine.Run(wait);
        return hit;
    }
    protected void Tap(string name, float wait = 0.5f) { Assert.True(Hit(name, wait), name + " was not hit"); }
    protected void Taps(params string[] names) { foreach (string n in names) Tap(n); }
    /// <summary>
    /// The object is on screen but the hit test does not reach it, as happens when its collider is
    /// turned off.
    /// </summary>
    protected void Miss(string name) { Assert.False(Hit(name), name + " hit"); }

    // the item box (1-4) showing that item, 0 if none; Use selects it
    protected int Slot(string item)
    {
        // The first box showing the item wins.
        for (int k = 1; k <= 4; k++)
            if (Held(k) == item) return k;
        return 0;
    }
    protected void Use(string item)
    {
        int k = Slot(item);
        Assert.True(k > 0, item + " is not held");
        Tap("UseItem" + k);
    }

    // the start conversation: line 0, then (stepped) each further line on WordsAdbance; UpRing opens with line ringAt (the last
    // if not given, never if past the end); WordsClose (stepped, or when given) or else BtnClose closes it all
    protected void Opening(bool stepped, int ringAt = -1, string close = null)
    {
        string[] lines = Conv(0);
        int last = stepped ? lines.Length - 1 : 0, shown = 1;
        if (ringAt < 0) ringAt = last;
        Assert.Equal(lines[0], Said);
        // Example: four lines, stepped, ringAt 1. There are three advances; the ring is closed
        // before the first and open before the second and third, and shown ends at 4.
        for (; Active("WordsAdbance"); shown++)
        {
            Assert.Equal(shown > ringAt, Open("UpRing"));
            Tap("WordsAdbance");
            Assert.Equal(lines[shown], Said);
        }
        // Stepped, every line must be reached (lines.Length - 1 advances); unstepped, WordsAdbance
        // must not show at all.
        Assert.Equal(last + 1, shown);
        if (ringAt <= last) Assert.Equal(new Vector2(320, 480), (Vector2)s.Find("UpRing").transform.position);
        else Assert.False(Open("UpRing"));
        close = close ?? (stepped ? "WordsClose" : "BtnClose");
        // WordsClose shows exactly when it is the closing button.
        Assert.Equal(close == "WordsClose", Active("WordsClose"));
        Tap(close);
        Assert.False(Open("UpRing"));
        Assert.False(s.Serif.words.activeSelf);
    }

    // sets the stage's fields as its scene data does: name, value, name, value...
    protected static void F(StageScene s, params object[] kv)
    {
        // kv must have an even count with a string at each even index, or the loop throws.
        for (int i = 0; i < kv.Length; i += 2) SceneBuilder.Set(s.Game, (string)kv[i], kv[i + 1]);
    }
}
