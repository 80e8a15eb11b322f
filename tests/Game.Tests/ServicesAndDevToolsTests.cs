using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The services' buttons in the hub (Play Games, Kongregate), the debug buttons, the cheat and the content upload tool.
public class ServicesAndDevToolsTests
{
    static readonly string[] ToTheHub = { "frames 60", "button bt_titleStart", "frames 60", "button bt_shopToHub", "frames 60" };

    // A player whose sign-in failed once is not signed in at the start; the Play Games button signs in, then shows
    // the achievements.
    [Fact]
    public void ThePlayGamesButtonSignsInAPlayerNotSignedInAndShowsTheAchievements()
    {
        string save = HostRun.ReturningPlayer("\"golds\":500", ",\"Settings\":{\"notRegistered\":true}");
        string output = HostRun.Play(save, ToTheHub.Append("button bt_gameServices").Append("frames 10").ToArray());
        int tap = output.IndexOf("> button bt_gameServices", StringComparison.Ordinal);
        Assert.DoesNotContain("Play Games: signed in", output.Substring(0, tap));
        Assert.Contains("Play Games: signed in as LocalPlayer\nPlay Games: showing the achievements\n", output.Substring(tap));
        Assert.DoesNotContain("ERROR", output);
    }

    // The badge shows the count of unread notifications, 9 at most; the button opens the Kongregate window.
    [Fact]
    public void TheKongregateButtonsBadgeShowsTheNotificationsUpToNineAndTheButtonOpensTheWindow()
    {
        string save = HostRun.ReturningPlayer("\"golds\":500");
        Engine.Reset();
        LoadAudioController.loaded = false;
        Kongregate.KongregateMobile.openedPanels.Clear();
        Kongregate.KongregateServices.notificationCount = 12;
        try
        {
            Program.Boot(save);
            StoreAndAdsTests.FramesUntilShown("sc_titleScreen");
            Program.Frames(30);
            Screens.TapButton("bt_titleStart");
            StoreAndAdsTests.FramesUntilShown("sc_shop");
            Program.Frames(30);
            Screens.TapButton("bt_shopToHub");
            StoreAndAdsTests.FramesUntilShown("sc_hub");
            // The hub slides in before its buttons are on the screen.
            Program.Frames(30);
        }
        finally
        {
            Kongregate.KongregateServices.notificationCount = 0;
        }
        tk2dSprite badge = UI.Get<UIButton>("bt_kong").transform.FindChild("notifications").GetComponent<tk2dSprite>();
        Assert.True(badge.GetComponent<Renderer>().enabled);
        Assert.Equal("notification_9", badge.CurrentSprite.name);
        Assert.StartsWith("tapped", Screens.TapButton("bt_kong"));
        Assert.Equal(new[] { "" }, Kongregate.KongregateMobile.openedPanels);
        Engine.Reset();
    }

    // The settings' debug buttons: more cash, four hours on (a level 2 chest fills in six: 5 000 at most) and a flash
    // sale decided; the back key closes the settings. Collecting the chest saves it all.
    [Fact]
    public void TheSettingsDebugButtonsAddCashMoveTheTimersOnAndDecideASale()
    {
        // The chest was last opened "later" than now, so it starts empty.
        string save = HostRun.ReturningPlayer("\"golds\":500,\"chestLevel\":2", ",\"Times\":{\"lastChestOpened\":1e10}");
        string output = HostRun.Play(save, ToTheHub.Concat(new[] { "button bt_settings", "frames 40",
            "button bt_AddCash", "button bt_AddTime", "button bt_SpawnFlashSale", "frames 30",
            "key Escape", "frames 20", "screen", "button bt_hubToChest", "frames 40", "screen", "button bt_getChestMoney",
            "frames 20", "button bt_collectChest", "frames 400", "screen" }).ToArray());
        string[] screens = HostRun.Screens(output);
        Assert.DoesNotContain("[sc_settings]", screens[0]);
        Assert.Contains("money: 1 550\n", screens[1]);
        Assert.Matches("chestMoney: 3 33\\d\n", screens[1]);
        string file = HostRun.SaveFile(save);
        Assert.Contains("\"golds\": " + screens[2].Split("money: ")[1].Split('\n')[0].Replace(" ", "") + ",", file);
        Assert.Contains("\"addedTime\": 14400.0,", file);
        // A sale on one of the money shop's offers.
        Assert.Matches("\"currentSale\": \"t\\d+_[a-z0-9]+\",", file);
        Assert.DoesNotContain("ERROR", output);
    }

    // In a paused run the pause page opens the settings, whose pinata test brings the pinata fairy: its offer ends the run.
    [Fact]
    public void InAPausedRunTheSettingsPinataTestBringsThePinataFairy()
    {
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":100"), "frames 60", "button bt_titleStart", "frames 60",
            "button launch", "frames 120", "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240",
            "tap 640 360", "frames 60", "button bt_pause", "frames 20", "button bt_settingsFromPause", "frames 20",
            "button bt_ShowPinataAskTest", "frames 20", "screen", "button bt_resume", "frames 600", "screen");
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[sc_pause]", screens[0]);
        Assert.DoesNotContain("[sc_settings]", screens[0]);
        Assert.Contains("[pop_getPinata]", screens[1]);
        Assert.DoesNotContain("Exception", output);
    }

    // C, H, E, A and T held together give 1 000 coins and a tenth more; four of them do nothing.
    [Fact]
    public void HoldingCHEATGivesTheCheatsCoins()
    {
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":500"), "frames 60", "button bt_titleStart", "frames 60",
            "key C H E A", "screen", "key C H E A T", "screen");
        string[] screens = HostRun.Screens(output);
        Assert.Contains("money: 500\n", screens[0]);
        Assert.Contains("money: 1 650\n", screens[1]);
    }

    // The upload tool's own start logs in; UPLOAD ALL puts each bundle into the content service's folder in turn.
    [Fact]
    public void TheUploadToolUploadsEveryBundleToTheContentService()
    {
        string save = HostRun.NewSaveFolder();
        Environment.SetEnvironmentVariable("GAME_SCENE", "UploadToPlayFabContentService");
        string output;
        try
        {
            output = HostRun.Play(save, "frames 5", "screen", "tap 640 360", "frames 20", "screen");
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SCENE", null);
        }
        string[] screens = HostRun.Screens(output);
        Assert.Equal("[GUI] UPLOAD ALL\n", screens[0]);
        Assert.Equal("[GUI] COMPLETED!\n", screens[1]);
        Assert.Equal(7, output.Split("...HTTP PUT Successful\n").Length - 1);
        foreach (string bundle in new[] { "env1x2", "env2x2", "env3x2", "env4x2", "env5x2", "env6x2", "envinfx2" })
            Assert.True(File.Exists(Path.Combine(save, "playfab-content", "a_" + bundle + "_bundle_v1")), bundle);
        Assert.DoesNotContain("Exception", output);
    }
}
