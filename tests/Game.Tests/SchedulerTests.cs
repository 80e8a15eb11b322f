/*
 * Each test resets the engine, adds a PuppetMaster and steps it with Engine.RunFrame, checking
 * when delayed actions fire, the order updates run in, how a tag replaces pending work and how the
 * game state suspends updates; the last test uses a standalone Caller.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Xunit;

// The framework's scheduler and event bus, through PuppetMaster and Puppet as the framework joins them.
public class SchedulerTests
{
    static Puppet Fresh()
    {
        Engine.Reset();
        new GameObject("PuppetMaster").AddComponent<PuppetMaster>();
        PuppetMaster.gameState = GameState.Play;
        return new GameObject("p").AddComponent<Puppet>();
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.RunFrame();
    }

    [Fact]
    public void WaitToDoFiresOnItsFrameAndATagReplacesThePendingOne()
    {
        Puppet pup = Fresh();
        var fired = new List<string>();
        // Both share tag "t", so the second replaces the first; a delay of n fires on frame n+1:
        // master's 1 on frame 2, "second"'s 3 on frame 4, "first" never.
        pup.WaitToDo(() => fired.Add("first"), 3, "t");
        pup.WaitToDo(() => fired.Add("second"), 3, "t");
        PuppetMaster.WaitToDo(() => fired.Add("master"), 1);
        Frames(1);
        Assert.Empty(fired);
        Frames(1);
        Assert.Equal(new[] { "master" }, fired);
        Frames(1);
        Assert.Equal(new[] { "master" }, fired);
        Frames(1);
        Assert.Equal(new[] { "master", "second" }, fired);
        Frames(10);
        Assert.Equal(2, fired.Count);
    }

    [Fact]
    public void UpdatesRunEveryFrameHigherOrderFirstAndANullActionCancels()
    {
        Puppet pup = Fresh();
        var ran = new List<int>();
        // Order, not phase, sets the sequence: 5 runs before 2 before 0 though 5 is in MAIN.
        pup.SetUpdate(() => ran.Add(0), "a", UpdatePhase.Update, 0);
        pup.SetUpdate(() => ran.Add(5), "b", UpdatePhase.MAIN, 5);
        pup.SetUpdate(() => ran.Add(2), "c", UpdatePhase.Update, 2);
        Frames(2);
        Assert.Equal(new[] { 5, 2, 0, 5, 2, 0 }, ran);
        ran.Clear();
        pup.SetUpdate(null, "b");
        Frames(1);
        Assert.Equal(new[] { 2, 0 }, ran);
    }

    [Fact]
    public void ATaggedTweenMovesItsTargetAndANewOneUnderTheTagReplacesIt()
    {
        Puppet pup = Fresh();
        Transform t = new GameObject("target").transform;
        // At about 1/60 s a frame, 30 frames of this one-second linear move reach about 5.
        pup.Tween("move", t.DOMoveX(10f, 1f).SetEase(Ease.Linear));
        Frames(30);
        Assert.InRange(t.position.x, 4.9f, 5.1f);
        // Under the same tag this move takes over from about 5 and reaches -10 within 70 frames.
        pup.Tween("move", t.DOMoveX(-10f, 1f).SetEase(Ease.Linear));
        Frames(70);
        Assert.Equal(-10f, t.position.x, 3);
        pup.CancelTween("move");
    }

    [Fact]
    public void AStatePuppetIsSuspendedOutsideItsStateAndResumesInIt()
    {
        Fresh();
        int play = 0, any = 0;
        // "any" has no state and counts all 8 frames; "play" runs 3 in PLAY, none in CUTSCENE and
        // 2 under Running.
        PuppetMaster.SetUpdate(() => any++, "any");
        PuppetMaster.SetUpdate(() => play++, "play", GameState.PLAY);
        PuppetMaster.gameState = GameState.PLAY;
        Frames(3);
        PuppetMaster.gameState = GameState.CUTSCENE;
        Frames(3);
        Assert.Equal(3, play);
        PuppetMaster.gameState = GameState.Running;
        Frames(2);
        Assert.Equal(5, play);
        Assert.Equal(8, any);
    }

    [Fact]
    public void AnUpdateSuspendedInTheFrameItWasAddedRunsWhenItsStateReturns()
    {
        Fresh();
        PuppetMaster.gameState = GameState.PLAY;
        Puppet play = PuppetMaster.GetStaticPuppet(GameState.PLAY);
        int runs = 0;
        // The update is added and its state left in the same delay-0 callback, so it waits
        // suspended until PLAY returns.
        PuppetMaster.WaitToDo(() => { play.SetUpdate(() => runs++, "u"); PuppetMaster.gameState = GameState.BLANK; }, 0);
        Frames(3);
        Assert.Equal(0, runs);
        PuppetMaster.gameState = GameState.PLAY;
        Frames(2);
        Assert.Equal(2, runs);
    }

    [Fact]
    public void EchoCollectsEveryAnswerAndCallReachesTypedListeners()
    {
        var c = new Caller();
        // Bool Echo is true once any listener answers true; Echo<int> returns each answer in
        // listening order.
        c.ListenEcho("ask", () => false);
        Assert.False(c.Echo("ask"));
        c.ListenEcho("ask", () => true);
        Assert.True(c.Echo("ask"));
        c.ListenEcho("n", () => 1);
        c.ListenEcho("n", () => 2);
        Assert.Equal(new[] { 1, 2 }, c.Echo<int>("n"));
        float got = 0;
        System.Action<float> heard = f => got += f;
        c.Listen("f", heard);
        c.Call("f", 2.5f);
        c.CancelListen("f", heard);
        c.Call("f", 1f);
        Assert.Equal(2.5f, got);
    }
}
