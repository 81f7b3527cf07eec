/*
 * Tests the shared helpers on a freshly reset engine world: the generic Flag bit set over an enum,
 * answer checking, in-place vector and colour setters, string and time formatting, flag checks,
 * object-number parsing, the alpha-fade coroutines and the GameManager singleton across scene
 * loads. Parallel test runs are turned off because the engine world is static and every test
 * resets it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The first commit's helpers that every job rests on.
public class CoreTests
{
    /// <summary>
    /// Max serves as the flag count, so Flag&lt;Door&gt; holds three bits for Open, Locked and
    /// Broken, while Far (32) and Neg's Under (-1) lie outside bits 0 to 31 and drive the refusal
    /// path.
    /// </summary>
    enum Door { Open, Locked, Broken, Max }
    enum Big { Far = 32 }
    enum Neg { Under = -1 }

    /// <summary>
    /// xUnit builds a new instance for each test, so this constructor resets the world before every
    /// test.
    /// </summary>
    public CoreTests() { Engine.Reset(); }

    [Fact]
    public void FlagTurnsBitsOnAndOffAndRefusesNumbersPast31()
    {
        var flag = new Flag<Door>(Door.Max);
        flag.OnFlag(Door.Locked);
        Assert.Equal(new[] { false, true, false }, flag.GetFlags());
        flag.SetFlag(true);
        Assert.Equal(new[] { true, true, true }, flag.GetFlags());
        flag.OffFlag(Door.Open);
        flag.SetFlag(Door.Broken, false);
        Assert.Equal(new[] { false, true, false }, flag.GetFlags());

        // Each out-of-range call is expected to log exactly one warning, giving two in all, and
        // the refused bit reads false afterwards.
        new Flag<Big>(Big.Far).OnFlag(Big.Far);
        new Flag<Neg>(Neg.Under).OffFlag(Neg.Under);
        Assert.Equal(2, Engine.Log.Count(l => l.StartsWith("Warning: Not able to turn")));
        Assert.False(new Flag<Big>(Big.Far).GetFlag(Big.Far));
    }

    [Fact]
    public void SmallHelpersGiveTheirResults()
    {
        new GameObject("method").AddComponent<EscapeGameMethod>().answer = new object[] { 1, "a" };
        // the answer passed is the one checked, not the one stored
        Assert.True(EscapeGameMethod.AnswerChecker(new object[] { 2 }, 2));
        Assert.False(EscapeGameMethod.AnswerChecker(new object[] { 1, "a" }, "a", 1));

        // a vector or colour variable is set in place
        var v = new Vector3(1, 2, 3);
        v.SetX(5);
        v.SetY(6);
        Assert.Equal(new Vector3(5, 6, 3), v);
        var c = Color.white;
        c.SetColor(0.5f);
        Assert.Equal(0.5f, c.a);
        c.SetColor(Color.gray);
        Assert.Equal(Color.gray, c);

        Assert.Equal("st12True", MyStringBuild.StringBuild("st", 1, 2, true));
        // Worked numbers: 3665 s is 1 h 1 min 5 s, 7259 s is 2 h 0 min 59 s, and 125 s is 2 min 5
        // s.
        Assert.Equal("01:01:05", 3665m.CountToTime());
        Assert.Equal("02:00:59", 7259d.CountToTime());
        Assert.Equal("02:05", 125d.CountToMinutesTime());
        Assert.True("BrakePrisonWall2".MultipleContains("Door", "Wall"));
        Assert.False("GotoOutSide".MultipleContains("Door", "Wall"));
        // 6 is binary 110, so the bit worth 2 is set and the bit worth 1 is not.
        Assert.True(6.HasFlag(2));
        Assert.False(6.HasFlag(1));
        Assert.True(((Enum)(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY)).HasFlag(RigidbodyConstraints.FreezePositionY));
        // The prefix TenkeyBtn is nine characters long, and the digits after it read 12.
        Assert.Equal(12, MyEffect.GetObjectNo(new GameObject("TenkeyBtn12").transform, 9));
    }

    [Fact]
    public void AlphaFadeReachesItsTargetOverFramesAndCallsBackOnce()
    {
        var sprite = new GameObject("fade").AddComponent<tk2dSprite>();
        var host = new GameObject("host").AddComponent<EscapeGameMethod>();
        int calls = 0;
        // A single step leaves alpha partway, and half a second more is enough for the fade to
        // reach 0 and call back exactly once.
        host.StartCoroutine(MyEffect.AlphaFade(sprite, 0.2f, 0f, () => calls++));
        Engine.Step();
        Assert.InRange(sprite.color.a, 0.01f, 0.99f);
        Engine.Run(0.5f);
        Assert.Equal(0f, sprite.color.a);
        Assert.Equal(1, calls);

        // a fade back up to alpha 255 ends at full alpha
        host.StartCoroutine(MyEffect.ReGoAlpha255(sprite, 1f, 0f, 255f, () => calls++));
        Engine.Run(2.5f);
        Assert.InRange(sprite.color.a, 0.99f, 1.05f);
        Assert.Equal(2, calls);
    }

    [Fact]
    public void SingletonFindsTheStageAndFindsItAgainAfterALoad()
    {
        Engine.AddScene("st1", () => new GameObject("GameManager").AddComponent<Stage1>());
        Application.LoadLevel("st1");
        // The second load destroys the first Stage1, so the old reference compares equal to null
        // under Unity's overloaded ==, and Instance has to find the new object.
        var first = Singleton<GameManager>.Instance;
        Assert.IsType<Stage1>(first);
        Application.LoadLevel("st1");
        var second = Singleton<GameManager>.Instance;
        Assert.NotNull(second);
        Assert.NotSame(first, second);
        Assert.True(first == null);
    }
}
