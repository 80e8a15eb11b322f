using System.Linq;
using System.Text.RegularExpressions;
using I2.Loc;
using UnityEngine;
using Xunit;

// The settings' language and quality, the pause, the back key, focus loss and the red and white flashes, played through
// the host from the program's start.
public class SettingsBackAndFocusTests
{
    // From the title to the shop, as a returning player.
    static readonly string[] ToShop = { "frames 60", "button bt_titleStart", "frames 60" };
    // The character pulled back and let go in the ring.
    static readonly string[] Launch = { "press 324 140", "press 300 120", "press 250 100", "frames 3", "release" };
    // Then well into the run: the stomp's tap, and a second more.
    static readonly string[] MidRun = { "frames 240", "tap 640 360", "frames 60" };

    static string[] Cmds(params object[] parts)
    {
        return parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();
    }

    // The run's speed and cash as the HUD shows them.
    static string Hud(string screen)
    {
        return Regex.Match(screen, "hud_currentSpeed: [0-9]+").Value + " " + Regex.Match(screen, "hud_cashThisRun: [0-9 ]+").Value;
    }

    static string[] Language(string name)
    {
        return new[] { "button bt_settings", "frames 40", "button btChangeLanguage" + name, "frames 5", "button bt_closeSettings", "frames 40" };
    }

    [Fact]
    public void FrenchThenJapaneseChangeTheTitleRingAndDebriefTextsAndTheChoiceIsKept()
    {
        // The third opponent nearly beaten: the run knocks it out and the debrief announces the next one.
        string save = HostRun.ReturningPlayer("\"golds\":500,\"curOpponent\":2,\"curOpponentHealth\":1,\"opponentsAvailable\":true");
        string output = HostRun.Play(save, Cmds("frames 60", "screen", ToShop, Language("French"), "button launch", "frames 90", "screen",
            Launch, "frames 240", "tap 640 360", "frames 1460", "screen", "button bt_closeUnlock", "frames 130",
            "button bt_closeUnlock", "frames 200", "button missionContinue", "frames 240"));
        string[] screens = HostRun.Screens(output);
        Assert.Contains("text_to_play: Tap to start\n", screens[0]);
        Assert.Contains("opponentName: Lapin Choco\n", screens[1]);
        Assert.Contains("title: Nouvel adversaire !\n", screens[2]);
        Assert.Contains("cardTitle: Le Sorcier Glacé\n", screens[2]);
        Assert.Contains("\"language\": 1,", HostRun.SaveFile(save));
        Assert.DoesNotContain("ERROR", output);

        output = HostRun.Play(save, Cmds("frames 60", "screen", ToShop, Language("Japanese"), "button launch", "frames 120", "screen"));
        screens = HostRun.Screens(output);
        Assert.Contains("text_to_play: Touchez pour commencer\n", screens[0]);
        Assert.Contains("allyName: ブリトー・バイソン (font Arial.ttf)\n", screens[1]);
        Assert.DoesNotContain("ERROR", output);
    }

    // A first start takes the device's language; Italian is named with its region in the game's list (FPI.StartLanguage).
    [Fact]
    public void AFirstStartOnAnItalianDeviceIsInItalian()
    {
        Application.systemLanguage = SystemLanguage.Italian;
        try
        {
            Engine.Reset();
            LoadAudioController.loaded = false;
            Program.Boot(HostRun.NewSaveFolder());
            Program.Frames(30);
            Assert.Equal(2, SaveObject.Get<Settings>().language);
            Assert.Equal("Italian (Italy)", LocalizationManager.CurrentLanguage);
        }
        finally
        {
            Application.systemLanguage = SystemLanguage.English;
            Engine.Reset();
        }
    }

    // The detail card up behind the settings switches to the dynamic font as Russian is chosen, and back as English is.
    [Fact]
    public void ALanguageChangeSwitchesTheFontOfTheTextsOnTheScreenAtOnce()
    {
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":500"), Cmds(ToShop, "button tabMainchar", "frames 40",
            "button bt_cardLaunchPower", "frames 30", "button bt_settings", "frames 40", "button btChangeLanguageRussian", "frames 5",
            "screen", "button btChangeLanguageEnglish", "frames 5", "screen"));
        string[] screens = HostRun.Screens(output);
        Assert.Contains("title: Сила броска (font Arial.ttf)\n", screens[0]);
        Assert.Contains("title: Launch Power\n", screens[1]);
    }

    [Fact]
    public void TheQualityButtonCyclesAndShowsItsLevel()
    {
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":0"), Cmds(ToShop, "button bt_settings", "frames 40",
            "button bt_quality", "frames 5", "screen", "button bt_quality", "frames 5", "screen"));
        string[] screens = HostRun.Screens(output);
        // From the new save's level 5, the next is 0.
        Assert.Contains("[sc_settings]\n  level: 0\n", screens[0]);
        Assert.Contains("[sc_settings]\n  level: 1\n", screens[1]);
    }

    [Fact]
    public void EscapeResumesAPausedRunAndAfterTheRunClosesTheSettingsOrAsksToQuit()
    {
        // The back key is still there after a run has been left (the gameplay's cycle).
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":0"), Cmds(ToShop, "button launch", "frames 120", Launch, MidRun,
            "button bt_pause", "frames 5", "key Escape", "frames 5", "screen", "frames 60", "screen",
            "button bt_pause", "frames 20", "button bt_shopFromPause", "frames 120", "button bt_settings", "frames 40",
            "key Escape", "frames 20", "screen", "key Escape", "frames 20", "screen", "button bt_noQuit", "frames 20", "screen"));
        string[] screens = HostRun.Screens(output);
        Assert.Contains("tapped bt_pause", output);
        Assert.DoesNotContain("[sc_pause]", screens[0]);
        Assert.DoesNotContain("[pop_minimizeMe]", screens[0]);
        Assert.NotEqual(Hud(screens[0]), Hud(screens[1]));
        Assert.DoesNotContain("[sc_settings]", screens[2]);
        Assert.DoesNotContain("[pop_minimizeMe]", screens[2]);
        Assert.Contains("[pop_minimizeMe]", screens[3]);
        Assert.Contains("[sc_shop]", screens[3]);
        Assert.DoesNotContain("[pop_minimizeMe]", screens[4]);
        Assert.Contains("[sc_shop]", screens[4]);
    }

    // The title's start behind the prompt does not take No's tap too.
    [Fact]
    public void EscapeThenNoOnTheTitleLeavesTheTitleUp()
    {
        string output = HostRun.Play(HostRun.NewSaveFolder(), "frames 60", "key Escape", "frames 20", "button bt_noQuit", "frames 60", "screen");
        Assert.Equal("[sc_titleScreen]\n  text_to_play: Tap to start\n", HostRun.Screens(output)[0]);
    }

    // The first chest's popup, the money shop and the missing recipe book's note close on Escape, asking nothing.
    [Fact]
    public void EscapeClosesThePopupsOverTheHubAndShop()
    {
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":100,\"chestLevel\":1,\"numKeys\":14"), Cmds(ToShop,
            "button bt_moneyShop", "frames 40", "key Escape", "frames 20", "screen", "button bt_recipesLocked", "frames 40",
            "key Escape", "frames 20", "screen", "button bt_shopToHub", "frames 60", "button bt_hubToChest", "frames 40",
            "key Escape", "frames 20", "screen"));
        string[] screens = HostRun.Screens(output);
        Assert.Contains("tapped bt_moneyShop", output);
        Assert.Contains("tapped bt_recipesLocked", output);
        Assert.Contains("tapped bt_hubToChest", output);
        foreach (string page in new[] { "[sc_BuyWithMoney]", "[pop_missingRecipeBook]", "[pop_chestUnlockFirst]", "[pop_minimizeMe]" })
            Assert.DoesNotContain(page, string.Concat(screens));
        Assert.Contains("[sc_hub]", screens[2]);
    }

    [Fact]
    public void LosingTheFocusMidRunPausesItAndAfterTheFocusReturnsResumeGoesOn()
    {
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":0"), Cmds(ToShop, "button launch", "frames 120", Launch,
            MidRun, "focus false", "frames 5", "screen", "focus true", "frames 60", "screen", "button bt_resume", "frames 5",
            "screen", "frames 60", "screen"));
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[sc_pause]", screens[0]);
        Assert.Equal(Hud(screens[0]), Hud(screens[1]));
        Assert.DoesNotContain("[sc_pause]", screens[2]);
        Assert.NotEqual(Hud(screens[2]), Hud(screens[3]));
        Assert.DoesNotContain("ERROR", output);
    }

    [Fact]
    public void AHitsRedFlashIsGoneAMomentLater()
    {
        // The character is first hurt about 355 frames after the launch.
        string[] watch = Enumerable.Repeat(new[] { "frames 5", "screen" }, 12).SelectMany(c => c).ToArray();
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":0"), Cmds(ToShop, "button launch", "frames 120", Launch,
            "frames 320", watch));
        string[] screens = HostRun.Screens(output);
        Assert.Contains(screens, s => s.Contains("[RedFlash]"));
        Assert.DoesNotContain("[RedFlash]", screens.Last());
    }

    [Fact]
    public void AKnockoutsWhiteFlashIsGoneAMomentLater()
    {
        // The third opponent nearly beaten: the launch knocks it out, which flashes white some 20 frames later.
        string[] watch = Enumerable.Repeat(new[] { "frames 5", "screen" }, 12).SelectMany(c => c).ToArray();
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":0,\"curOpponent\":2,\"curOpponentHealth\":1,\"opponentsAvailable\":true"),
            Cmds(ToShop, "button launch", "frames 90", Launch, watch));
        string[] screens = HostRun.Screens(output);
        Assert.Contains(screens, s => s.Contains("[WhiteFlash]"));
        Assert.DoesNotContain("[WhiteFlash]", screens.Last());
    }
}
