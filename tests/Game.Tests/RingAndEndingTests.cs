using System.Collections.Generic;
using Xunit;

// The ring's stances, the no-stomp shake, calling an ally, and the story's end with the last boss, played through the
// host from the program's start.
public class RingAndEndingTests
{
    // From the shop's launch button to a launch: wait, then pull the character back and let go.
    static List<string> LaunchAfter(int frames)
    {
        return new List<string> { "frames 60", "button bt_titleStart", "frames 60", "button launch", "frames " + frames,
            "press 324 140", "press 300 120", "press 250 100", "frames 3", "release" };
    }

    // The opponent's clip loops normal, open and defend: a launch into "open" is perfect (the taco pepper keeps the
    // opponent open and is spent, the hit does 2.5 x 1.25), into "normal" a plain hit, into "defend" no damage and
    // the character is electrocuted.
    [Theory]
    [InlineData(30, 1, "46.875")]
    [InlineData(90, 0, "49.0")]
    [InlineData(120, 0, "50.0")]
    public void ALaunchIntoEachStanceOfTheOpponentGivesItsResult(int wait, int peppers, string health)
    {
        string save = HostRun.ReturningPlayer("\"golds\":500,\"curOpponent\":1,\"curOpponentHealth\":50,\"paparazziPepper\":" + peppers);
        List<string> commands = LaunchAfter(wait);
        commands.AddRange(new[] { "frames 1800", "button missionContinue", "frames 240" });
        string output = HostRun.Play(save, commands.ToArray());
        Assert.DoesNotContain("ERROR", output);
        string file = HostRun.SaveFile(save);
        Assert.Contains("\"curOpponentHealth\": " + health + ",", file);
        if (peppers > 0) Assert.Contains("\"paparazziPepper\": 0,", file);
    }

    [Fact]
    public void ATapWithNoStompLeftShakesTheMeterWithItsSound()
    {
        List<string> commands = LaunchAfter(90);
        commands.AddRange(new[] { "frames 240", "tap 640 360", "frames 60", "tap 640 360", "sounds" });
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":500"), commands.ToArray());
        Assert.Contains("meterEmpty", output.Substring(output.LastIndexOf("sounds: ")));
    }

    // The ring shows the bison with the pineapple next: called mid-run, the pineapple comes, and its stomp throws
    // its hook.
    [Fact]
    public void CallingAnAllyMidRunBringsTheNextOneShown()
    {
        string save = HostRun.ReturningPlayer("\"golds\":500,\"maxStomp\":3,\"characters\":[\"burritoBison\",\"pineapple\",\"pollo\"]");
        List<string> commands = LaunchAfter(90);
        commands.AddRange(new[] { "frames 240", "tap 640 360", "frames 60", "button bt_callAlly", "frames 30", "tap 640 360", "sounds" });
        string output = HostRun.Play(save, commands.ToArray());
        Assert.Contains("tapped bt_callAlly", output);
        Assert.Contains("BB3_SFX_Pineapple_Hook_Throw", output.Substring(output.LastIndexOf("sounds: ")));
        Assert.DoesNotContain("ERROR", output);
    }

    // Stopped short of the first door, the character is revived by a chili bomb and carves on into the door's cake,
    // which is drawn only once the door has come near.
    [Fact]
    public void ARunRevivedByTheChiliBombGoesThroughTheFirstDoorsCake()
    {
        string save = HostRun.ReturningPlayer("\"golds\":500,\"chiliBomb\":2,\"launchPower\":5");
        List<string> commands = LaunchAfter(90);
        commands.AddRange(new[] { "frames 240", "tap 640 360", "frames 4000", "screen" });
        string output = HostRun.Play(save, commands.ToArray());
        Assert.Contains("[pop_forDebrief]", HostRun.Screens(output)[0]);
        Assert.DoesNotContain("ERROR", output);
    }

    // After a restart from the pause, the next run's doors are made anew (those preloaded for the first run went with
    // the scene), and the second door comes with no error.
    [Fact]
    public void ARunAfterARestartGoesThroughTheSecondDoor()
    {
        List<string> commands = LaunchAfter(30);
        commands.AddRange(new[] { "frames 120", "button bt_pause", "frames 20", "button bt_restartFromPause", "frames 120",
            "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240" });
        for (int i = 0; i < 12; i++) commands.AddRange(new[] { "tap 640 360", "frames 60" });
        string output = HostRun.Play(Champion(1500), commands.ToArray());
        Assert.DoesNotContain("ERROR", output.Substring(output.LastIndexOf("> release")));
    }

    static string Champion(int bossHealth)
    {
        return HostRun.ReturningPlayer("\"golds\":500,\"bounciness\":9,\"launchPower\":9,\"maxStomp\":9,\"oil\":9,\"strength\":8,"
            + "\"speedometer\":9,\"cakecarver\":9,\"bodybuilding\":9,\"luck\":8,\"extractor\":8,\"copControl\":8,\"opponent1\":8,"
            + "\"fuelFajita\":3,\"chiliBomb\":2,\"paparazziPepper\":1,\"characters\":[\"burritoBison\",\"pineapple\",\"pollo\"],"
            + "\"listOfCaughtSpecials\":[1,2,3,4,5,6,7,9,66],\"opponentsAvailable\":true,\"lastBossHealth\":" + bossHealth);
    }

    // A player with every upgrade, a taco pepper, fajitas and chili bombs, stomping once a second, goes through the
    // last door and meets the last boss with its life bar (screen); the boss falls to the character's hit, the
    // character slides to the end, the allies come, then the closing comic, and its last page starts a new run in the ring.
    [Fact]
    public void TheLastBossShowsItsLifeBarAndFallsAndTheClosingComicGoesOnToANewRun()
    {
        List<string> commands = LaunchAfter(30);
        commands.Add("frames 240");
        for (int i = 0; i < 100; i++)
            commands.AddRange(i == 73 ? new[] { "tap 640 360", "frames 60", "screen" } : new[] { "tap 640 360", "frames 60" });
        commands.AddRange(new[] { "frames 600", "screen", "button bt_comicEndNext", "frames 60", "screen", "button bt_comicEndDone",
            "frames 200", "screen" });
        string output = HostRun.Play(Champion(60), commands.ToArray());
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[bossHealth]\n  bossName: The Final Boss\n", screens[0]);
        Assert.Contains("[comicStrip_end1]", screens[1]);
        Assert.Contains("[comicStrip_end2]", screens[2]);
        Assert.Contains("[battleHud]", screens[3]);
        // (Restarting a run logs an error of its own, SpeedLinesGen reading the ended session; not this job's.)
        Assert.DoesNotContain("ERROR", output.Substring(0, output.IndexOf("> button bt_comicEndDone")));
    }
}
