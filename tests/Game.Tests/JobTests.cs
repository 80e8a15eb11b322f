/*
 * Each test starts the host in its own process through HostRun.Play, with a save folder that is
 * either empty or holds a returning player's save, and a command script of frame waits, button
 * taps, pointer presses and keys. HostRun.Screens splits the output into what each "screen"
 * command printed, and the tests check those for page names in brackets and printed fields. They
 * also check the save file the game writes back. RatingSave and RunToTheRating are shared setup:
 * tests append their own waits and rating-flow buttons to the run's command list.
 */
using Xunit;

// The jobs, played through the host as a player would, each from the program's start.
public class JobTests
{
    [Fact]
    public void BootShowsTheTitleScreenAndATapGoesOnToTheComicOnTheFirstLaunch()
    {
        string save = HostRun.NewSaveFolder();
        // A new save folder has no _save_.json, so this is the first launch, which goes to the
        // comic. screens[0] is printed before the tap and screens[1] after it.
        string output = HostRun.Play(save, "frames 120", "screen", "button bt_titleStart", "frames 120", "screen");
        string[] screens = HostRun.Screens(output);
        string title = screens[0];
        Assert.Contains("[sc_titleScreen]", title);
        Assert.Contains("text_to_play: Tap to start", title);
        string after = screens[1];
        Assert.Contains("[comicStrip_begin1]", after);
        Assert.DoesNotContain("[sc_titleScreen]", after);
        // Play appends stderr to stdout, so this also catches errors the host writes to stderr.
        Assert.DoesNotContain("ERROR", output);
    }

    [Fact]
    public void AReturningPlayerGoesFromTheTitleToTheHubAndShopWithTheSavedCash()
    {
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":500"), "frames 60", "button bt_titleStart", "frames 60", "screen");
        string shop = HostRun.Screens(output)[0];
        // The shop is drawn over sc_mainBG, whose money field must be the saved 500 and must
        // follow its header line directly.
        Assert.Contains("[sc_mainBG]\n  money: 500", shop);
        Assert.Contains("[sc_shop]", shop);
        Assert.DoesNotContain("comicStrip", shop);
    }

    [Fact]
    public void ResettingFromTheSettingsStartsANewGameWithTheSavesStartingValues()
    {
        // These fields are set away from their starting values, so AssertStartingValues can only
        // pass if the reset rewrote them.
        string save = HostRun.ReturningPlayer("\"golds\":500,\"missionsUnlocked\":false,\"lastBossHealth\":0");
        string output = HostRun.Play(save, "frames 60", "button bt_titleStart", "frames 60", "button bt_settings", "frames 40",
            "button bt_Restart", "frames 40", "button bt_yesReset", "frames 120", "screen");
        Assert.Contains("[sc_titleScreen]", HostRun.Screens(output)[0]);
        string file = HostRun.SaveFile(save);
        Assert.Contains("\"golds\": 0,", file);
        Assert.Contains("\"firstLaunch\": true,", file);
        AssertStartingValues(file);
    }

    // The values a new save takes from the `_save_` object.
    static void AssertStartingValues(string file)
    {
        // The game writes its save with spaces after colons and floats as "1500.0". That differs
        // from the compact JSON ReturningPlayer writes, so these matches only hold once the game
        // has saved.
        Assert.Contains("\"lastBossHealth\": 1500.0,", file);
        Assert.Contains("\"missionsUnlocked\": true,", file);
        Assert.Contains("\"BGMVol\": 1.0,", file);
        // No comma follows here, so the match holds whether or not SFXVol is the last member.
        Assert.Contains("\"SFXVol\": 1.0", file);
    }

    [Fact]
    public void AFirstRunFromTheRingEndsInTheDebriefAndItsCashIsKeptInTheShopAndTheSave()
    {
        string save = HostRun.NewSaveFolder();
        // The three presses move a held pointer and the release lets it go, launching the run. The
        // tap at the first screen and the 1460-frame wait carry the run to its end and the mission
        // debrief.
        string output = HostRun.Play(save, "frames 120", "button bt_titleStart", "frames 120", "button bt_comicNext1", "frames 60",
            "button bt_comicNext2", "frames 60", "button bt_comicPlay", "frames 60",
            "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240", "screen",
            "tap 640 360", "frames 1460", "button missionContinue", "frames 240", "screen", "button bt_GoToShopInDebrief", "frames 120", "screen");
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[hud_currentSpeed]", screens[0]);
        // Amounts are printed with a space between digit groups (5100 shows as "5 100"), so the
        // pattern accepts spaces. The save holds the bare number, hence the Replace below.
        var cash = System.Text.RegularExpressions.Regex.Match(screens[1], "fieldCashThisRun: ([0-9 ]+)\n");
        // The debrief's printout is the failure message, so a missing field shows what was on
        // screen.
        Assert.True(cash.Success, screens[1]);
        string amount = cash.Groups[1].Value;
        Assert.NotEqual("0", amount);
        Assert.Contains("[sc_shop]", screens[2]);
        Assert.Contains("money: " + amount + "\n", screens[2]);
        string file = HostRun.SaveFile(save);
        Assert.Contains("\"golds\": " + amount.Replace(" ", "") + ",", file);
        AssertStartingValues(file);
    }

    /// <summary>
    /// All five pages of the rating flow. The DoesNotContain checks use them to prove that none is
    /// left open.
    /// </summary>
    static readonly string[] RatingPages = { "[pop_rateMe]", "[sc_rateGamePop]", "[sc_feedbackGamePop]", "[sc_sadRatingFlowEnd]",
        "[sc_thanksRatingFlowEnd]" };

    // A player whose run goes past Level1's rating reward (192 800), and the run up to its debrief asking for a rating
    // (after these commands and some 5 500 frames more).
    static string RatingSave()
    {
        // Upgrades near their top levels let the run go past Level1's rating reward, so its
        // debrief asks for a rating.
        return HostRun.ReturningPlayer("\"golds\":500,\"bounciness\":9,\"launchPower\":9,\"maxStomp\":9,\"oil\":9,"
            + "\"strength\":8,\"speedometer\":9,\"characters\":[\"burritoBison\",\"pineapple\"],\"isLuckUnlocked\":true,"
            + "\"isCopControlUnlocked\":true,\"isStrengthUnlocked\":true,\"listOfCaughtSpecials\":[1,2,3,4,5],\"opponentsAvailable\":true");
    }

    static System.Collections.Generic.List<string> RunToTheRating()
    {
        // A returning player starts in the shop, so launch is tapped there at once, and the same
        // press-and-release starts the run.
        var run = new System.Collections.Generic.List<string> { "frames 60", "button bt_titleStart", "frames 60", "button launch",
            "frames 30", "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240" };
        // Ten taps 60 frames apart. With the lines above, the list holds 60+60+30+3+240+600 = 993
        // frames before the caller's own commands.
        for (int i = 0; i < 10; i++) run.AddRange(new[] { "tap 640 360", "frames 60" });
        return run;
    }

    // The run's debrief asks for a rating: liked, rated online, thanked, and the debrief goes on. From the settings: not
    // liked, no feedback, the sad end, and the flow closes.
    [Fact]
    public void TheRatingFlowGoesThroughItsPagesInTheDebriefAndFromTheSettings()
    {
        string save = RatingSave();
        var run = RunToTheRating();
        run.AddRange(new[] { "frames 5500", "screen", "button bt_rateLike", "frames 20", "screen", "button bt_rateOnline", "frames 20",
            "screen", "button bt_closeThanks", "frames 60", "screen" });
        string output = HostRun.Play(save, run.ToArray());
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[pop_rateMe]", screens[0]);
        Assert.Contains("[sc_rateGamePop]", screens[1]);
        // The host prints each Application.OpenURL call, so rating online must show the store
        // page's address.
        Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=", output);
        Assert.Contains("[sc_thanksRatingFlowEnd]", screens[2]);
        Assert.Contains("[sc_missionsInDebrief]", screens[3]);
        Assert.DoesNotContain(RatingPages, p => screens[3].Contains(p));

        // The second half of the test uses a fresh process and save, reaching the flow through the
        // settings' test button instead of a run.
        output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":500"), "frames 60", "button bt_titleStart", "frames 60",
            "button bt_settings", "frames 40", "button bt_startRatingFlowTest", "frames 20", "button bt_rateDislike", "frames 20",
            "screen", "button bt_closeFeedback", "frames 5", "screen", "frames 40", "screen");
        screens = HostRun.Screens(output);
        Assert.Contains("[sc_feedbackGamePop]", screens[0]);
        Assert.Contains("[sc_sadRatingFlowEnd]", screens[1]);
        Assert.DoesNotContain(RatingPages, p => screens[2].Contains(p));
        Assert.Contains("[sc_settings]", screens[2]);
    }

    // The rating flow's pages hold the buttons behind them (the settings' under pop_rateMe), and each page's own for a
    // moment as it comes: the store page opens once, at the tap after that moment.
    [Fact]
    public void TheRatingFlowsPagesHoldTheButtonsBehindThemAndTheirOwnAsTheyCome()
    {
        // bt_AddCash is tapped while pop_rateMe covers the settings and must do nothing, as the
        // unchanged 500 shows. The first bt_rateOnline comes only 2 frames after its page appears
        // and is ignored.
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":500"), "frames 60", "button bt_titleStart", "frames 60",
            "button bt_settings", "frames 40", "button bt_startRatingFlowTest", "frames 20", "button bt_AddCash", "frames 20",
            "button bt_rateLike", "frames 2", "button bt_rateOnline", "frames 20", "button bt_rateOnline", "frames 20",
            "button bt_rateOnline", "frames 20", "screen");
        string screen = HostRun.Screens(output)[0];
        Assert.Contains("[sc_thanksRatingFlowEnd]", screen);
        Assert.Contains("money: 500\n", screen);
        // Splitting on the name gives two parts only when it occurs exactly once, so the store
        // page opened once.
        Assert.Equal(2, output.Split("Application.OpenURL").Length);
    }

    // Escape on the thanks page, which is up over sc_rateGamePop, closes every rating page and the debrief goes on once.
    [Fact]
    public void EscapeOnTheRatingFlowsThanksPageClosesTheFlowAndTheDebriefGoesOnOnce()
    {
        string save = RatingSave();
        var run = RunToTheRating();
        // Escape comes once the thanks page is up over sc_rateGamePop. The 300 frames give the
        // debrief time to go on.
        run.AddRange(new[] { "frames 5500", "button bt_rateLike", "frames 20", "button bt_rateOnline", "frames 20", "key Escape",
            "frames 300", "screen" });
        string screen = HostRun.Screens(HostRun.Play(save, run.ToArray()))[0];
        Assert.DoesNotContain(RatingPages, p => screen.Contains(p));
        Assert.Contains("[sc_missionsInDebrief]", screen);
    }

    // The pages over the shop, the hub, the chest and the pause hold the buttons behind them until they close: the
    // money shop's, the recipe book's and a recipe's, the credits' and the reset's, the achievements', the second chest's
    // and the chest's collect offer, which then pays and leaves the UI answering, and the settings over the pause.
    [Fact]
    public void ThePagesOverOthersHoldTheButtonsBehindThemUntilTheyClose()
    {
        // 14 keys with chestLevel 2 leave the chest full (5000), which the shop's 5 100 later adds
        // to the 100 saved. The recipe pieces allow the first recipe to be unlocked.
        string save = HostRun.ReturningPlayer("\"golds\":100,\"chestLevel\":2,\"numKeys\":14,\"reachedBag\":true,\"recipePieces\":4");
        // Each tap on launch, bt_AddCash or a chest button here falls on a button behind an open
        // page, so it must change nothing.
        string output = HostRun.Play(save, "frames 60", "button bt_titleStart", "frames 60",
            "button bt_moneyShop", "frames 40", "button launch", "frames 60", "screen", "button bt_closeMoneyShop", "frames 20",
            // The recipe book's first thumb: its unlock, then its open (BootScene's grid cells 5,0 and 6,0).
            "button bt_recipes", "frames 40", "tap 586 680", "frames 20", "tap 693 680", "frames 20", "button bt_closeRecipes",
            "frames 20", "button launch", "frames 60", "screen", "button bt_close_recipe1", "frames 20", "button bt_closeRecipes", "frames 20",
            "button bt_settings", "frames 40", "button bt_credits", "frames 20", "button bt_AddCash", "frames 20", "button bt_closeCredits",
            "frames 20", "button bt_Restart", "frames 20", "button bt_AddCash", "frames 20", "screen", "button bt_noReset", "frames 20",
            "button bt_closeSettings", "frames 20", "button bt_shopToHub", "frames 60", "button bt_achievements", "frames 20",
            "button bt_hubToShop", "frames 60", "screen", "key Escape", "frames 20", "button bt_hubToChest", "frames 40",
            "button bt_getSecondChest", "frames 20", "button bt_getChestMoney", "frames 20", "button bt_chestToHub", "frames 40", "screen",
            "key Escape", "frames 20", "button bt_getChestMoney", "frames 20", "button bt_chestToHub", "frames 40", "screen",
            "button bt_collectChest", "frames 400", "button bt_chestToHub", "frames 40", "button bt_hubToShop", "frames 60", "screen",
            "button launch", "frames 120", "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240",
            "tap 640 360", "frames 60", "button bt_pause", "frames 20", "button bt_settingsFromPause", "frames 20", "button bt_resume",
            "frames 60", "screen", "button bt_closeSettings", "frames 20", "button bt_resume", "frames 60", "screen");
        string[] screens = HostRun.Screens(output);
        // An overlay is printed just above the page it covers, and the money shows 100 still after
        // launch was tapped.
        Assert.Contains("[sc_BuyWithMoney]\n[sc_mainBG]\n  money: 100\n[sc_shop]", screens[0]);
        Assert.Contains("[sc_recipe1]\n[sc_recipes]", screens[1]);
        Assert.Contains("[sc_shop]", screens[1]);
        Assert.Contains("[sc_reallyReset]", screens[2]);
        Assert.Contains("money: 100\n", screens[2]);
        Assert.Contains("[sc_achievements]\n[sc_hub]", screens[3]);
        // bt_getChestMoney was tapped under pop_buyChest, so its popup must not have opened.
        Assert.Contains("[pop_buyChest]", screens[4]);
        Assert.DoesNotContain("[pop_getChest]", screens[4]);
        Assert.Contains("[sc_chest]", screens[4]);
        Assert.Contains("[pop_getChest]\n[sc_chest]", screens[5]);
        // 100 + 5000 from the full chest. StartsWith proves no page is printed above the main
        // background.
        Assert.StartsWith("[sc_mainBG]\n  money: 5 100\n[sc_shop]", screens[6]);
        // bt_resume was tapped while the settings covered the pause, so the pause stays. After the
        // settings close, the same tap resumes.
        Assert.Contains("[sc_pause]", screens[7]);
        Assert.Contains("[sc_settings]", screens[7]);
        Assert.DoesNotContain("[sc_pause]", screens[8]);
        Assert.DoesNotContain("ERROR", output);
    }
}
