using UnityEngine;
using Xunit;

// Stage 1 played from its scene's start through PlayerAction taps (issue 3).
public class Stage1Tests : StageTest
{
    [Fact]
    public void Stage1IsClearedFromItsStartThroughTaps()
    {
        Load<Stage1>(1, SceneBuilder.Stage1Objects);

        // the opening conversation advances line by line and opens the ring zoom on its last line
        Opening(true);

        // the pickaxe is zoomed and taken
        Tap("ZoomPickel");
        Assert.Equal(St(0), Said);
        Tap("ItemPickel");
        Assert.Equal("up_ice_ax", Held(1));
        Assert.False(Active("ZoomPickel"));

        // a wall stays while the pickaxe is not selected; with it selected three walls break
        Taps("Gimmic_UpPrisonWall", "BrakePrisonWall1");
        Assert.True(Active("BrakePrisonWall1"));
        Taps("UseItem1", "BrakePrisonWall1");
        Assert.Equal(St(3), Said);
        Taps("BrakePrisonWall2", "BrakePrisonWall3");
        Assert.Equal(St(2), Said);
        Assert.Equal("-", Held(1));
        Assert.True(Shown("PrisonWallHole"));
        Assert.True(On("GotoOutSide"));

        // the way out clears the stage; a tap during the clear is blocked; then the joint screen shows
        AudioController.Played.Clear();
        Assert.True(Engine.Tap(s.Find("GotoOutSide")));
        Assert.True(Cleared);
        Assert.Contains("正解音", AudioController.Played);
        Assert.True(Engine.Tap(s.Find("BtnMenu")));
        Assert.False(s.Menu.activeSelf);
        Assert.True(s.UI.p_inActivs[1].activeSelf);
    }
}
