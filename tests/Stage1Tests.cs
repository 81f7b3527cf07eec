using UnityEngine;
using Xunit;

// Stage 1 played from its scene's start through PlayerAction taps; on its scene, the zoom chain and item boxes the stages rest on, and a GameManager outside a stage.
public class Stage1Tests : StageTest
{
    [Fact]
    public void Stage1IsClearedFromItsStartThroughTaps()
    {
        // Scene st1 with the shared stage-1 objects; Load runs its first 2 s, so the opening line
        // is already showing.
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
        // With the pickaxe not selected, the tap reaches the wall but leaves it standing.
        Assert.True(Active("BrakePrisonWall1"));
        Taps("UseItem1", "BrakePrisonWall1");
        Assert.Equal(St(3), Said);
        Taps("BrakePrisonWall2", "BrakePrisonWall3");
        Assert.Equal(St(2), Said);
        // The third wall uses the pickaxe up, so box 1 is empty.
        Assert.Equal("-", Held(1));
        Assert.True(Shown("PrisonWallHole"));
        Assert.True(On("GotoOutSide"));

        // the way out clears the stage; a tap during the clear is blocked; then the joint screen shows
        AudioController.Played.Clear();
        // Engine.Tap is used instead of Tap, so the frames Tap would run afterwards do not run.
        // The clear, the refused menu tap and the joint screen are all checked straight after the
        // exit tap.
        Assert.True(Engine.Tap(s.Find("GotoOutSide")));
        Assert.True(Cleared);
        Assert.Contains("正解音", AudioController.Played);
        Assert.True(Engine.Tap(s.Find("BtnMenu")));
        Assert.False(s.Menu.activeSelf);
        Assert.True(s.UI.p_inActivs[1].activeSelf);
    }

    [Fact]
    public void ChainedZoomsAndItemBoxesOpenAndCloseInTurn()
    {
        Load<Stage1>(1, sc =>
        {
            SceneBuilder.Stage1Objects(sc);
            // Item 5 lands in box 2, because the pickaxe already fills box 1.
            sc.Item(5, "up_bar", sc.Rooms[0], 150, 400, 100);
            sc.Add(sc.Rooms[0], "Gimmic_UpA", 300, 400);
            // zooms UpA..UpE, each but the last holding the way into the next
            string[] z = { "A", "B", "C", "D", "E" };
            for (int i = 0; i < 4; i++) sc.Add(sc.Zoom("Up" + z[i]), "Gimmic_Up" + z[i + 1], 0, 0);
            // The last zoom holds nothing, which ends the chain.
            sc.Zoom("UpE");
        });
        Opening(true);
        Taps("ZoomPickel", "ItemPickel", "Item5");

        // a box used, another chosen, then the first used again: its item zoom opens
        Taps("UseItem1", "UseItem1", "UseItem2", "UseItem1", "UseItem1");
        Assert.True(Open("Item_up_ice_ax"));
        Tap("BtnClose2");
        Assert.False(Open("Item_up_ice_ax"));

        // four zooms deep, an item zoom opened and closed shows the fourth again
        Taps("Gimmic_UpA", "Gimmic_UpB", "Gimmic_UpC", "Gimmic_UpD", "UseItem1", "UseItem1", "BtnClose2");
        Assert.True(Open("UpD"));
        // a fifth takes the fourth's place; each close goes back one zoom
        Taps("Gimmic_UpE", "BtnClose");
        Assert.True(Open("UpC"));
        Taps("BtnClose", "BtnClose", "BtnClose");
        // Three more closes walk back through UpB and UpA to no zoom at all.
        Assert.False(s.Btn.gimmicUpFlg || Open("UpA"));
        NoErrors();
    }

    [Fact]
    public void AGameManagerOutsideTheStagesStartsWithoutAStageText()
    {
        Engine.Reset();
        // The scene is registered under a name that is not stN, which makes it a scene outside the
        // numbered stages.
        Engine.AddScene("debug", () =>
        {
            var serif = new GameObject("SerifManager").AddComponent<SerifManager>();
            serif.words = new GameObject("Words");
            var gd = ScriptableObject.CreateInstance<GameData>();
            // The SerifManager gets the same GameData text resource the stages read.
            JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("GameData").text, gd);
            SceneBuilder.Set(serif, "gameData", gd);
            new GameObject("GameManager").AddComponent<GameManager>();
        });
        Application.LoadLevel("debug");
        Engine.Run(0.2f);
        // This is the exact log line GameManager writes when it has no stage number.
        Assert.Contains("Log: ステージ数を取得できなかったよ。通常のステージ外？", Engine.Log);
        NoErrors();
    }
}
