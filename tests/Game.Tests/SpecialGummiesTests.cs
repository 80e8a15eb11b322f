using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The special gummies and their power-up states, played through the host from the program's start.
public class SpecialGummiesTests
{
    // The power-ups the run below enters, whose first hit unlocks the next special gummy: the tutorial it shows, the
    // debrief's card's title and the flag that card saves (MainCharStatePogo/Flappy.OnStart, Debrief.DecideNextDebriefScreen).
    static readonly string[][] chain =
    {
        new[] { "pop_tutoPunchGlove", "Launching Barrel", "isBarrelUnlocked" },
        new[] { "pop_tutoFlappy", "Prickly Pair", "isCactusUnlocked" },
    };

    [Fact]
    public void ARunAmongEverySpecialGummyEntersThePogoAndTheFlappyWhoseFirstHitsShowTheirTutorialAndUnlockTheNextGummy()
    {
        // Every upgrade and every special gummy; the run's distance rewards are had already and the ad gummy is far
        // off, so the debrief shows what the power-ups unlock.
        string save = HostRun.ReturningPlayer("\"pogo\":7,\"barrel\":7,\"flappy\":6,\"drill\":5,\"hotPepper\":6,\"stickyBall\":5," +
            "\"balloon\":7,\"corruptedCop\":7,\"explosives\":7,\"cashFilled\":7,\"bounciness\":7,\"launchPower\":7,\"maxStomp\":7," +
            "\"oil\":7,\"speedometer\":7,\"strength\":7,\"luck\":7,\"characters\":[\"burritoBison\",\"pineapple\",\"pollo\"]," +
            "\"adGummy\":true,\"isLuckUnlocked\":true,\"isCopControlUnlocked\":true,\"isStrengthUnlocked\":true,\"isRatingFlowUnlocked\":true," +
            "\"consumablesAvailable\":true,\"isLuckyGummyUnlocked\":true,\"listOfCaughtSpecials\":[1,2,3,4,5,66,6,9,7]",
            ",\"Times\":{\"adTime\":400}");
        // A launch, then a tap (a stomp, a punch, a flap, a dive...) every 80 frames until the run has ended; then the
        // debrief's cards one after the other, its missions screen, and the shop.
        var commands = new List<string> { "frames 60", "button bt_titleStart", "frames 60", "button launch", "frames 120",
            "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240" };
        for (int i = 0; i < 140; i++) commands.AddRange(new[] { "tap 640 360", "frames 80" });
        for (int i = 0; i < 8; i++)
            commands.AddRange(new[] { "screen", "button bt_closeUnlock", "frames 130", "button bt_closeUnlock", "frames 90" });
        commands.AddRange(new[] { "button missionContinue", "frames 240", "button bt_GoToShopInDebrief", "frames 120", "screen" });
        string output = HostRun.Play(save, commands.ToArray());

        string[] screens = HostRun.Screens(output);
        string cards = string.Join("", screens.Take(8));
        string file = HostRun.SaveFile(save);
        foreach (string[] c in chain)
        {
            // No tutorial's ok is tapped, so the first screen after the run still shows each tutorial that came.
            Assert.Contains("[" + c[0] + "]", screens[0]);
            Assert.Contains("cardTitle: " + c[1] + "\n", cards);
            Assert.Contains("\"" + c[2] + "\": true,", file);
        }
        // Each power-up counts for the achievement of trying them all.
        Assert.Matches("MixTheFlavours .*\\(1 / 6\\)", output);
        Assert.Contains("[sc_shop]", screens[8]);
        Assert.DoesNotContain("NullReferenceException", output.Substring(0, output.IndexOf("> button bt_GoToShopInDebrief")));
    }

    [Fact]
    public void APogoRunLandsOnTheGummiesItLeavesWithNoError()
    {
        // The pogo is the only special gummy; a tap every 19 frames lands it on the gummy it leaves just after a punch,
        // whose explosion splats that gummy (MainChar.Attack).
        string save = HostRun.ReturningPlayer("\"pogo\":7,\"stickyBall\":5,\"balloon\":7,\"corruptedCop\":7,\"explosives\":7,\"cashFilled\":7," +
            "\"bounciness\":7,\"launchPower\":7,\"maxStomp\":7,\"oil\":7,\"speedometer\":7,\"strength\":7,\"luck\":7," +
            "\"listOfCaughtSpecials\":[1,2,3,4,5,66,6,9,7]", ",\"Times\":{\"adTime\":400}");
        var commands = new List<string> { "frames 60", "button bt_titleStart", "frames 60", "button launch", "frames 120",
            "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240" };
        for (int i = 0; i < 40; i++) commands.AddRange(new[] { "tap 640 360", "frames 19" });
        Assert.DoesNotContain("NullReferenceException", HostRun.Play(save, commands.ToArray()));
    }

    // The cactus is the only special gummy, played in this process: a tap every 40 frames or so, with a cactus spawned as
    // the special spawner does whenever none is about, until the character rides one, then quick stomps until a ride is
    // won. A cactus rests between its hops on the ground gummies' line (EnemyHotPepper); the prickly cash the
    // ride drops pays by the cactus's level, not the cash gummies' (GummyStats.pricklyCash); a won ride ends with the
    // deflating balloon pooled and left where it was (MainCharStateInfiniteStomp.OnFinish).
    [Fact]
    public void ACactusHopsFromTheGroundAndARideWonOnItPaysItsPricklyCashAndLetsItsBalloonGo()
    {
        string save = HostRun.ReturningPlayer("\"hotPepper\":6,\"isCactusUnlocked\":true,\"balloon\":7,\"explosives\":7,\"cashFilled\":5," +
            "\"bounciness\":7,\"launchPower\":7,\"maxStomp\":7,\"oil\":7,\"speedometer\":7,\"strength\":7,\"luck\":7," +
            "\"listOfCaughtSpecials\":[1,2,3,4,5,66,6,9,7]", ",\"Times\":{\"adTime\":400}");
        StoreAndAdsTests.BootToTheShop(save);
        Assert.Equal(1000000f, GummyStats.pricklyCash);
        StoreAndAdsTests.Tap("launch", 120);
        foreach (string c in new[] { "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240" })
            Program.Run(c, TextWriter.Null);
        bool won = false, riding = false;
        MissionMaster2.caller.Listen("pricklyPairSuccess", () => won = true);
        var resting = new List<float>();
        for (int frame = 0; frame < 9000 && !(won && !riding); frame++)
        {
            riding = MainChar.instance.currentState is MainCharStateInfiniteStomp;
            EnemyHotPepper[] cacti = Object.FindObjectsOfType<EnemyHotPepper>();
            if (!riding && cacti.Length == 0)
                GameHelper.instance.spawnerBasic.Spawn(Puppet.instantiate("enemies/HotPepper"), Vector2.zero);
            resting.AddRange(cacti.Where(p => p.isGroundEnemy).Select(p => p.y));
            if (frame % (riding ? 6 : 40) == 0) Program.Tap(new Vector2(640, 360));
            else Program.Frames(1);
        }
        Assert.NotEmpty(resting);
        Assert.All(resting, y => Assert.InRange(y, -640f, -600f));
        Assert.True(won);
        Transform balloon = Puppet.GetStack("enemies/BalloonDeflate").Peek().transform;
        Vector3 pooledAt = balloon.position;
        Program.Frames(60);
        Assert.Equal(pooledAt, balloon.position);
        // Out of the run to the shop, so the next boot in this process starts as a new process does.
        StoreAndAdsTests.Tap("bt_pause", 30);
        StoreAndAdsTests.Tap("bt_shopFromPause", 120);
        Engine.Reset();
    }
}
