using UnityEngine;
using Xunit;

// Stage 1 played from its scene's start through PlayerAction taps (issue 3).
public class Stage1Tests
{
    [Fact]
    public void Stage1IsClearedFromItsStartThroughTaps()
    {
        StageScene s = SceneBuilder.Load<Stage1>(1, SceneBuilder.Stage1Objects);
        SerifText text = s.Serif.p_gameData.p_serifData.p_stageSerif[0];
        string[] lines = text.p_conversation[0].p_longSerif;
        GameObject ring = s.Find("UpRing");
        void Tap(string name) { Assert.True(Engine.Tap(s.Find(name)), name); Engine.Run(0.5f); }
        string Said() { return s.Serif.wordsText.text; }
        Engine.Run(2f);

        // the opening conversation advances line by line and opens the ring zoom on its last line
        Assert.Equal(lines[0], Said());
        for (int i = 1; i < lines.Length; i++)
        {
            Assert.NotEqual(480f, ring.transform.position.y);
            Tap("WordsAdbance");
            Assert.Equal(lines[i], Said());
        }
        Assert.Equal(new Vector2(320, 480), (Vector2)ring.transform.position);
        Assert.False(s.Find("WordsAdbance").activeSelf);
        Tap("WordsClose");

        // the pickaxe is zoomed and taken
        Tap("ZoomPickel");
        Assert.Equal(text.p_shortTextData[0].p_shortSerif, Said());
        Tap("ItemPickel");
        Assert.Equal("up_ice_ax", s.Find("UseItem1").GetComponent<tk2dSprite>().GetCurrentSpriteDef().name);
        Assert.False(s.Find("ZoomPickel").activeSelf);

        // a wall stays while the pickaxe is not selected; with it selected three walls break
        Tap("Gimmic_UpPrisonWall");
        Tap("BrakePrisonWall1");
        Assert.True(s.Find("BrakePrisonWall1").activeSelf);
        Tap("UseItem1");
        Tap("BrakePrisonWall1");
        Assert.Equal(text.p_shortTextData[3].p_shortSerif, Said());
        Tap("BrakePrisonWall2");
        Tap("BrakePrisonWall3");
        Assert.Equal(text.p_shortTextData[2].p_shortSerif, Said());
        Assert.False(s.Find("UseItem1").GetComponent<Renderer>().enabled);
        Assert.True(s.Find("PrisonWallHole").GetComponent<Renderer>().enabled);
        Assert.True(s.Find("GotoOutSide").GetComponent<Collider>().enabled);

        // the way out clears the stage; a tap during the clear is blocked; then the joint screen shows
        AudioController.Played.Clear();
        Assert.True(Engine.Tap(s.Find("GotoOutSide")));
        Assert.Equal("Clear", PlayerPrefs.GetString("ClearStage1"));
        Assert.Contains("正解音", AudioController.Played);
        Assert.True(Engine.Tap(s.Find("BtnMenu")));
        Assert.False(s.Menu.activeSelf);
        Assert.True(s.UI.p_inActivs[1].activeSelf);
    }
}
