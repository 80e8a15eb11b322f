using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The pinatas, played through the host from the program's start.
public class PinataTests
{
    // Eight hits bust the pinata; its four cards are turned one by one (screen), then Continue (screen).
    static readonly string[] BustAndOpen = Enumerable.Range(0, 8).SelectMany(i => new[] { "button pinataButton", "frames 10" })
        .Concat(new[] { "frames 60", "button bonusTicket1", "frames 10", "button bonusTicket2", "frames 10", "button bonusTicket3",
            "frames 10", "button bonusTicket4", "frames 60", "screen", "button pinataContinue", "frames 100", "screen" }).ToArray();

    static readonly string[] ToTheHub = { "frames 60", "button bt_titleStart", "frames 60", "button bt_shopToHub", "frames 60" };

    // A run launched from the shop, to its debrief.
    static readonly string[] Run = { "frames 60", "button bt_titleStart", "frames 60", "button launch", "frames 120",
        "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240", "tap 640 360", "frames 6000", "screen" };

    const string TimedPinataReady = ",\"Times\":{\"pinataReady\":true}";

    // The cards' prizes, as saved on top of the gold there was: each card's gold (its amount on the card), or one more
    // consumable, cash doubler or discount. Returns how many prizes the save holds.
    static int PrizesSaved(string cards, string file, long goldsBefore)
    {
        MatchCollection cash = Regex.Matches(cards, "discountText: ([0-9 ]+)\n");
        Assert.Contains("\"golds\": " + (goldsBefore + cash.Sum(m => long.Parse(m.Groups[1].Value.Replace(" ", "")))) + ",", file);
        int n = cash.Count + Regex.Matches(Regex.Match(file, "\"discounts\": \\{[^}]*\\}").Value, "0\\.75").Count;
        foreach (string stat in new[] { "paparazziPepper", "fuelFajita", "chiliBomb", "willDoubleMoney" })
            n += int.Parse(Regex.Match(file, "\"" + stat + "\": (\\d+)").Groups[1].Value);
        return n;
    }

    // The debrief's unlock card reveals itself at a first tap (its chime), holds a second, goes on at the next and then
    // is gone: the pinata comes once, its four cards' prizes are saved, and the missions screen follows, where a
    // completed mission's two cards turn, then the debrief and the shop.
    [Fact]
    public void TheDebriefsUnlockCardRevealsThenOpensThePinataOnceWhosePrizesAreSavedAndTheDebriefGoesOn()
    {
        // Upgraded enough for a run past the pinatas' unlock (Level1: 49 500), one gummy short of basicGummies3; the
        // draw weights leave only the smallest cash prize, 125, to the mission's cards.
        string save = HostRun.ReturningPlayer("\"launchPower\":9,\"bounciness\":9,\"maxStomp\":9,\"oil\":9,\"bonusPercentAppear1\":[0.1]," +
            "\"bonusPercentAppear2\":[31]", ",\"KongStats\":{\"version\":4},\"MissionSave\":{\"activeMissions\":[{\"id\":\"basicGummies3\",\"state\":2,\"progress\":2015,\"slotIndex\":0}]}");
        string output = HostRun.Play(save, Run.Concat(new[] { "button bt_closeUnlock", "frames 30", "sounds", "button bt_closeUnlock",
                "frames 30", "screen", "frames 70", "button bt_closeUnlock", "frames 150", "button bt_closeUnlock", "screen" })
            .Concat(BustAndOpen).Concat(new[] { "tap 490 360", "frames 10", "tap 790 360", "frames 60", "button missionContinue",
                "frames 60", "button missionContinue", "frames 240", "screen", "button bt_GoToShopInDebrief", "frames 120", "screen" }).ToArray());
        string[] screens = HostRun.Screens(output);
        Assert.Contains("Piñatas unlocked!", screens[0]);
        Assert.Contains("sounds: BB3_SFX_Pinata_Celebration_Chime", output);
        Assert.Contains("[pop_forDebrief]", screens[1]);
        Assert.DoesNotContain("[pop_getPinata]", screens[1]);
        Assert.Contains("no button bt_closeUnlock on the screen", output);
        Assert.Contains("[pop_getPinata]", screens[2]);
        Assert.Contains("[sc_pinata]", screens[2]);
        Assert.DoesNotContain("[pop_forDebrief]", screens[2]);
        Assert.Contains("pinataContinue: Tap to continue", screens[3]);
        Assert.DoesNotContain("[sc_pinata]", screens[4]);
        Assert.Contains("progress: 2016 / 2016", screens[4]);
        long runCash = long.Parse(Regex.Match(screens[5], "fieldCashThisRun: ([0-9 ]+)\n").Groups[1].Value.Replace(" ", ""));
        Assert.Contains("[sc_shop]", screens[6]);
        string file = HostRun.SaveFile(save);
        Assert.Equal(4, PrizesSaved(screens[3], file, runCash + 2 * 125));
        // The pinata was given, not bought: the count spent goes below zero.
        Assert.Contains("\"nP\": -1,", file);
        // (Leaving the run logs SpeedLinesGen's error of its own, reading the ended session; not this job's.)
        Assert.DoesNotContain("ERROR", output.Substring(0, output.IndexOf("> button bt_GoToShopInDebrief")));
    }

    // The hits are not taps on the title's start behind: the pinata ends on the title.
    [Fact]
    public void ASaveOwedAPinataGetsItOnTheTitleScreenAndTheTitleStays()
    {
        string save = HostRun.ReturningPlayer("\"golds\":100", ",\"KongStats\":{\"nP\":1}");
        string output = HostRun.Play(save, new[] { "frames 150", "screen" }.Concat(BustAndOpen).ToArray());
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[sc_titleScreen]", screens[0]);
        Assert.Contains("[sc_pinata]", screens[0]);
        Assert.Equal("[sc_titleScreen]\n  text_to_play: Tap to start\n", screens[2]);
        Assert.Contains("\"nP\": 0,", HostRun.SaveFile(save));
        Assert.DoesNotContain("ERROR", output);
    }

    // A discount drawn lands on a shop item that can take one (bounciness alone here: the others are at their top
    // level); the next purchase of it costs the saving the last card shows less than its price, 1500.
    [Fact]
    public void ADiscountPrizeLandsAndTheNextPurchaseOfItsItemCostsTheSavingLess()
    {
        string maxed = string.Concat(new[] { "launchPower", "maxStomp", "oil", "pickpocket", "speedometer", "extractor", "pogo",
            "explosives", "cashFilled", "balloon" }.Select(stat => ",\"" + stat + "\":99"));
        // Nearly every draw is a discount; a chili bomb is the prize drawn in place of one that finds no item.
        string save = HostRun.ReturningPlayer("\"golds\":5000,\"bonusPercentAppear1\":[0.75,3],\"bonusPercentAppear2\":[31,0.01]" + maxed,
            ",\"KongStats\":{\"nP\":1,\"version\":4}");
        string output = HostRun.Play(save, new[] { "frames 150" }.Concat(BustAndOpen).Concat(new[] { "button bt_titleStart", "frames 60", "button tabMainchar", "frames 40",
            "button bt_cardBounciness", "frames 30", "button buyButton", "frames 60", "screen" }).ToArray());
        string[] screens = HostRun.Screens(output);
        int saving = int.Parse(Regex.Matches(screens[0], "rebatePrice: ([0-9 ]+)\n").Last().Groups[1].Value.Replace(" ", ""));
        Assert.Equal(5000 - 1500 + saving, int.Parse(Regex.Match(screens[2], "money: ([0-9 ]+)\n").Groups[1].Value.Replace(" ", "")));
        Assert.DoesNotContain("ERROR", output);
    }

    // The prize cards of the consumables and the cash doubler show their titles and descriptions.
    [Fact]
    public void TheConsumablesAndCashDoublersCardsShowTheirTexts()
    {
        string save = HostRun.ReturningPlayer("\"golds\":100,\"bonusPercentAppear1\":[2,3,4,5],\"bonusPercentAppear2\":[5,11,11,11]",
            ",\"KongStats\":{\"nP\":1,\"version\":4}");
        string cards = HostRun.Screens(HostRun.Play(save, new[] { "frames 150" }.Concat(BustAndOpen).ToArray()))[0];
        MatchCollection texts = Regex.Matches(cards, "title: (.+)\n  description: (.+)\n");
        Assert.Equal(4, texts.Count);
        Assert.All(texts, m => Assert.Contains(m.Groups[1].Value, new[] { "Cash Doubler", "Chili Bomb", "Fuel Fajita", "Paparazzi Pepper" }));
        Assert.DoesNotContain(texts, m => m.Groups[2].Value.EndsWith(" desc"));
    }

    [Fact]
    public void TheHubsTimedPinataCountsDownAndTheFirstTakenAsksForNotificationsWhichYesTurnsOn()
    {
        string save = HostRun.ReturningPlayer("\"golds\":100,\"chestLevel\":2",
            TimedPinataReady + ",\"Settings\":{\"pushNotifications\":false}");
        string output = HostRun.Play(save, ToTheHub.Concat(new[] { "screen", "button bt_timedPinata", "frames 40", "screen",
                "button buySuperPinata", "frames 30", "screen", "button bt_onePinata", "frames 30", "button bt_closeBuySuper", "frames 30", "button bt_onePinata", "frames 150" })
            .Concat(BustAndOpen)
            .Concat(new[] { "button bt_yesPushNotif", "frames 30", "screen",
                // Collecting the chest saves the settings.
                "button bt_hubToChest", "frames 40", "button bt_getChestMoney", "frames 20", "button bt_collectChest", "frames 400" }).ToArray());
        string[] screens = HostRun.Screens(output);
        Assert.Matches("timeText: \\d+:\\d\\d:\\d\\d\n", screens[0]);
        Assert.Contains("[sc_timedPinatas]\n  title: Super Piñatas\n", screens[1]);
        Assert.Contains("[pop_buySuper]", screens[2]);
        Assert.Contains("pinataContinue: Tap to continue", screens[3]);
        Assert.Contains("[pop_pushNotif]", screens[4]);
        Assert.DoesNotContain("[pop_pushNotif]", screens[5]);
        string file = HostRun.SaveFile(save);
        Assert.Contains("\"pushNotifications\": true,", file);
        Assert.Contains("\"pinataReady\": false", file);
        Assert.Contains("\"firstTimedPinata\": true", file);
        Assert.Contains("\"nP\": 0,", file);
        Assert.DoesNotContain("ERROR", output);
    }

    // While no pinata is ready the button still answers: below the first chest its popup says the chest comes first,
    // after it that the pinata is not ready yet; either popup holds the hub's buttons behind it.
    [Fact]
    public void WhileNoPinataIsReadyTheTimedPinataSaysWhyInAPopupThatHoldsTheHub()
    {
        foreach (string[] level in new[] { new[] { "1", "[pop_pinataUnavailable]" }, new[] { "2", "[pop_pinataUnavailableTime]" } })
        {
            string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":100,\"chestLevel\":" + level[0]),
                ToTheHub.Concat(new[] { "button bt_timedPinata", "frames 30", "button bt_hubToShop", "frames 60", "screen" }).ToArray());
            string screen = HostRun.Screens(output)[0];
            Assert.Contains(level[1], screen);
            Assert.Contains("[sc_hub]", screen);
            Assert.DoesNotContain("[sc_shop]", screen);
        }
    }

    // With three pinatas or more to open, turning one card turns them all; the next pinata follows.
    [Fact]
    public void WithPinatasStillOwedOneCardTurnsAllAndTheNextPinataFollows()
    {
        string save = HostRun.ReturningPlayer("\"golds\":100", ",\"KongStats\":{\"nP\":4}");
        string[] hits = BustAndOpen.Take(16).ToArray();
        string output = HostRun.Play(save, new[] { "frames 150" }.Concat(hits).Concat(new[] { "frames 60", "button bonusTicket1", "frames 90",
            "screen", "button pinataContinue", "frames 150", "screen" }).ToArray());
        string[] screens = HostRun.Screens(output);
        Assert.Contains("pinataContinue: Tap to continue", screens[0]);
        Assert.Contains("[sc_pinata]", screens[1]);
        Assert.DoesNotContain("pinataContinue", screens[1]);
        Assert.Contains("\"nP\": 3,", HostRun.SaveFile(save));
        Assert.DoesNotContain("ERROR", output);
    }

    [Fact]
    public void TheTimedPinatasVideoGivesThreePinatasAndNoTurnsNotificationsOff()
    {
        string save = HostRun.ReturningPlayer("\"golds\":100,\"chestLevel\":2", TimedPinataReady);
        string output = HostRun.Play(save, ToTheHub.Concat(new[] { "button bt_timedPinata", "frames 40", "button bt_threePinatasAd", "frames 150" })
            .Concat(BustAndOpen).Concat(new[] { "frames 150" }).Concat(BustAndOpen).Concat(new[] { "frames 150" }).Concat(BustAndOpen)
            .Concat(new[] { "button bt_noPushNotif", "frames 30", "screen" }).ToArray());
        string[] screens = HostRun.Screens(output);
        Assert.Equal(3, screens.Count(s => s.Contains("pinataContinue: Tap to continue")));
        Assert.Contains("[pop_pushNotif]", screens[5]);
        Assert.DoesNotContain("[pop_pushNotif]", screens[6]);
        Assert.Contains("Disabling Push Notifications...", output);
        Assert.Contains("\"nP\": 0,", HostRun.SaveFile(save));
        Assert.DoesNotContain("ERROR", output);
    }

    // A player who has the ad gummy (its pinatas unlocked, id 1 caught) and whose gummy is due.
    const string AdGummyDue = "\"launchPower\":3,\"bounciness\":3,\"maxStomp\":3,\"oil\":3,\"adGummy\":true,\"listOfCaughtSpecials\":[1]";

    [Fact]
    public void HittingTheAdGummyEndsInTheDebriefsPinataOfferWhoseVideoGivesThePinata()
    {
        string save = HostRun.ReturningPlayer(AdGummyDue, ",\"Times\":{\"adTime\":0}");
        string output = HostRun.Play(save, Run.Concat(new[] { "button bt_watchPinataAd", "frames 150", "screen" }).ToArray());
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[pop_getPinata]", screens[0]);
        Assert.DoesNotContain("[sc_pinata]", screens[0]);
        Assert.Contains("[sc_pinata]", screens[1]);
        Assert.DoesNotContain("ERROR", output);
    }

    // With no video to show, the offer says so instead of giving the pinata.
    [Fact]
    public void WithNoVideoThePinataOfferSaysNoneIsAvailable()
    {
        string save = HostRun.ReturningPlayer(AdGummyDue, ",\"Times\":{\"adTime\":0}");
        string output = HostRun.Play(save, Run.Concat(new[] { "ads off", "button bt_watchPinataAd", "frames 60", "screen" }).ToArray());
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[pop_getPinata]", screens[0]);
        Assert.Contains("[pop_noAdavailable]", screens[1]);
        Assert.DoesNotContain("[sc_pinata]", screens[1]);
        Assert.DoesNotContain("ERROR", output);
    }
}
