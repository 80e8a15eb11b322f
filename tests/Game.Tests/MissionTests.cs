using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The missions: one mission per slot, their strips on the pause page and on the debrief's missions screen,
// a completed mission's reward cards, and the achievements page; played through the host from the program's start.
public class MissionTests
{
    // The missions the save holds in slots (an achievement's slot is -10): their ids and slots.
    static Match[] Slotted(string file)
    {
        return Regex.Matches(file, "\"id\": \"(\\w+)\",[^}]*\"slotIndex\": ([0-9]+)").ToArray();
    }

    [Fact]
    public void ANewSavePicksOneMissionPerSlotAndThePausePageShowsTheirStrips()
    {
        string save = HostRun.NewSaveFolder();
        string output = HostRun.Play(save, "frames 120", "button bt_titleStart", "frames 120", "button bt_comicNext1", "frames 60",
            "button bt_comicNext2", "frames 60", "button bt_comicPlay", "frames 60",
            "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240",
            "tap 640 360", "frames 60", "button bt_pause", "frames 30", "screen", "button bt_resume", "frames 1460",
            "button missionContinue", "frames 240");
        string pause = HostRun.Screens(output)[0];
        Match[] slotted = Slotted(HostRun.SaveFile(save));
        Assert.Equal(new[] { "0", "1", "2" }, slotted.Select(m => m.Groups[2].Value).OrderBy(s => s));
        Assert.Equal(3, Regex.Matches(pause, "description: [^\n]+\n  progress: [0-9.]+ / [0-9]+\n").Count);
    }

    // One ground gummy short of basicGummies3 (tier 2: two cards), with the saved draw weights given; a run, the
    // missions screen (screen), both cards turned, the debrief (screen).
    static string CollectTwoCards(string weights, out string save)
    {
        save = HostRun.ReturningPlayer("\"golds\":100," + weights,
            ",\"KongStats\":{\"version\":4},\"MissionSave\":{\"activeMissions\":[{\"id\":\"basicGummies3\",\"state\":2,\"progress\":2015,\"slotIndex\":0}]}");
        return HostRun.Play(save, "frames 60", "button bt_titleStart", "frames 60", "button launch", "frames 120",
            "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240",
            "tap 640 360", "frames 1460", "screen", "frames 60", "tap 490 360", "frames 10", "tap 790 360", "frames 60",
            "button missionContinue", "frames 60", "button missionContinue", "frames 240", "screen");
    }

    [Fact]
    public void ACompletedMissionIsCollectedInTheDebriefItsCardsPayAndANewMissionTakesItsSlot()
    {
        // The saved draw weights leave only the smallest cash prize, 125 at chest level 0.
        string output = CollectTwoCards("\"bonusPercentAppear1\":[0.1],\"bonusPercentAppear2\":[31]", out string save);
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[sc_missionsInDebrief]\n  description: Squash 2016 gummies\n  progress: 2016 / 2016\n", screens[0]);
        Assert.Contains("[sc_debrief]", screens[1]);
        int cash = int.Parse(Regex.Match(screens[1], "fieldCashThisRun: ([0-9]+)").Groups[1].Value);
        Assert.Contains("fieldTotalCash: " + (100 + cash + 2 * 125) + "\n", screens[1]);
        string file = HostRun.SaveFile(save);
        Assert.Matches("\"finishedIds\": \\[\\s*\"basicGummies3\"\\s*\\]", file);
        Match[] slotted = Slotted(file);
        Assert.Equal(3, slotted.Length);
        Assert.DoesNotContain(slotted, m => m.Groups[1].Value == "basicGummies3");
        Assert.DoesNotContain("ERROR", output);
    }

    // The cash doubler's card asks for its shop item, which answers though no pinata was ever opened.
    [Fact]
    public void ACashDoublerDrawnBeforeAnyPinataPaysAndTheMissionIsFinished()
    {
        string output = CollectTwoCards("\"bonusPercentAppear1\":[2],\"bonusPercentAppear2\":[5]", out string save);
        Assert.Contains("[sc_debrief]", HostRun.Screens(output)[1]);
        string file = HostRun.SaveFile(save);
        Assert.Contains("\"willDoubleMoney\": 2,", file);
        Assert.Matches("\"finishedIds\": \\[\\s*\"basicGummies3\"\\s*\\]", file);
        Assert.DoesNotContain("ERROR", output);
    }

    static readonly string[] PauseARun = { "frames 60", "button bt_titleStart", "frames 60", "button launch", "frames 120",
        "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240", "tap 640 360", "frames 60",
        "button bt_pause", "frames 30", "screen" };

    [Fact]
    public void ASavedLineupKeepsEachMissionInItsSlotWithItsProgress()
    {
        string save = HostRun.ReturningPlayer("\"golds\":100", ",\"MissionSave\":{\"activeMissions\":[" +
            "{\"id\":\"wannabear1\",\"state\":2,\"progress\":3,\"slotIndex\":2}," +
            "{\"id\":\"cop3\",\"state\":2,\"progress\":12,\"slotIndex\":0}," +
            "{\"id\":\"robber3\",\"state\":2,\"progress\":4,\"slotIndex\":1}]}");
        string pause = HostRun.Screens(HostRun.Play(save, PauseARun))[0];
        Assert.Contains("[sc_pause]\n  description: Squash 35 cops\n  progress: 12 / 35\n  description: Squash 10 flying Robbears\n" +
            "  progress: 4 / 10\n  description: Squash 10 Wannabears\n  progress: 3 / 10\n", pause);
    }

    [Fact]
    public void WhileMissionsAreLockedThePausePageShowsNoStrip()
    {
        string pause = HostRun.Screens(HostRun.Play(HostRun.ReturningPlayer("\"golds\":100,\"missionsUnlocked\":false"), PauseARun))[0];
        Assert.Contains("[sc_pause]", pause);
        Assert.DoesNotContain("description:", pause);
    }

    [Fact]
    public void TheHubOpensTheAchievementsPageAndItsButtonClosesIt()
    {
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":100"), "frames 60", "button bt_titleStart", "frames 60",
            "button bt_shopToHub", "frames 60", "button bt_achievements", "frames 30", "screen", "button bt_closeAchievements",
            "frames 30", "screen");
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[sc_achievements]", screens[0]);
        Assert.DoesNotContain("[sc_achievements]", screens[1]);
    }

    // A run with double money: the HUD counts its time down as the clock goes on; each mission icon shows its mission's
    // tier and progress, and the one that failed (perfectLaunch2: the launch touches the opponent) its mark.
    [Fact]
    public void ARunsHudCountsTheDoubleMoneyDownAndItsMissionIconsShowTierProgressAndFailure()
    {
        StoreAndAdsTests.BootToTheShop(HostRun.ReturningPlayer("\"golds\":100", ",\"Times\":{\"doubleMoneyTimeLeft\":600}," +
            "\"MissionSave\":{\"activeMissions\":[{\"id\":\"cop3\",\"state\":2,\"progress\":12,\"slotIndex\":0}," +
            "{\"id\":\"perfectLaunch2\",\"state\":2,\"slotIndex\":1},{\"id\":\"jellyRoger3\",\"state\":2,\"progress\":5,\"slotIndex\":2}]}"));
        foreach (string command in PauseARun.Skip(3).Take(10))
            Program.Run(command, System.IO.TextWriter.Null);
        UnityEngine.Transform hud = UI.Get("hud_pause").transform;
        tk2dTextMesh timeLeft = UI.Get("hud_cashThisRun").transform.FindChild("doubleMoneyTimeLeft").GetComponent<tk2dTextMesh>();
        string before = timeLeft.text;
        Assert.Matches("^(10:00|09:5[0-9])$", before);
        // Two minutes pass on the game's clock (its offset, which the debug page moves too).
        SaveObject.Get<Times>().addedTime += 120;
        Program.Frames(70);
        Assert.True(string.CompareOrdinal(timeLeft.text, before) < 0, timeLeft.text + " after " + before);
        string[] tiers = { "1", "3", "2" };
        float[] progress = { 12f / 35f, 0f, 5f / 25f };
        for (int slot = 0; slot < 3; slot++)
        {
            UnityEngine.Transform icon = hud.FindChild("missionIcon" + slot);
            Assert.Equal(tiers[slot], icon.FindChild("tier").GetComponent<tk2dTextMesh>().text);
            Assert.Equal(progress[slot], icon.FindChild("progressFill").GetComponent<tk2dClippedSprite>().clipTopRight.y, 3);
            Assert.Equal(slot == 1, icon.FindChild("failed").gameObject.activeSelf);
        }
        // Out of the run to the shop, so the next boot in this process starts as a new process does.
        StoreAndAdsTests.Tap("bt_pause", 30);
        StoreAndAdsTests.Tap("bt_shopFromPause", 120);
        UnityEngine.Engine.Reset();
    }
}
