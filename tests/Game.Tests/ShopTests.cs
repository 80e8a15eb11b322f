using System.Text.RegularExpressions;
using Xunit;

// The whole shop (job 15) with its keys (job 18), and the first-opponent tutorial, played through the host.
public class ShopTests
{
    static string Saved(string file, string field)
    {
        return Regex.Match(file, "\"" + field + "\": ?([0-9a-z]+)").Groups[1].Value;
    }

    static string[] Buy(string card)
    {
        return new[] { "button " + card, "frames 30", "button buyButton", "frames 60" };
    }

    [Fact]
    public void AReturningPlayerBuysUpgradesAGummyAndAnOpponentAndTheirKeysLevelTheChestUp()
    {
        string save = HostRun.ReturningPlayer("\"golds\":5000,\"chestLevel\":1,\"numKeys\":12,\"opponentsAvailable\":true");
        var commands = new System.Collections.Generic.List<string> { "frames 60", "button bt_titleStart", "frames 60",
            "button buyButton", "frames 30", "button tabMainchar", "frames 40" };
        commands.AddRange(Buy("bt_cardBounciness"));
        commands.Add("screen");
        commands.AddRange(Buy("bt_cardLaunchPower"));
        commands.AddRange(new[] { "screen", "button bt_closePinataTimeUnlocked", "frames 20" });
        // A locked upgrade and one too costly are refused.
        commands.AddRange(Buy("bt_cardStrength"));
        commands.AddRange(new[] { "button tabEnemies", "frames 40" });
        commands.AddRange(Buy("bt_cardPogo"));
        commands.AddRange(Buy("bt_cardExplosives"));
        commands.AddRange(new[] { "button tabOpponent", "frames 40" });
        commands.AddRange(Buy("OpponentUnknown1"));
        commands.Add("screen");
        // The hub's and the chest's buttons where they stand: the hub's chest, the chest's way back, the hub's shop.
        commands.AddRange(new[] { "button bt_shopToHub", "frames 40", "tap 1013 40", "frames 40", "screen", "tap 53 40", "frames 40",
            "tap 1120 40", "frames 40", "button launch", "frames 60" });
        string output = HostRun.Play(save, commands.ToArray());
        string[] screens = HostRun.Screens(output);
        Assert.Contains("money: 3 500\n", screens[0]);
        Assert.Contains("KeyText1: 13 / 14\n", screens[0]);
        Assert.Contains("[pop_pinataTimeUnlocked]", screens[1]);
        Assert.Contains("money: 2 200\n", screens[2]);
        Assert.Contains("title: opponent2\n", screens[2]);
        Assert.Contains("[sc_chest]", screens[3]);
        Assert.DoesNotContain("ERROR", output);
        string file = HostRun.SaveFile(save);
        Assert.Equal("2200", Saved(file, "golds"));
        foreach (string bought in new[] { "bounciness", "launchPower", "pogo", "opponent2" })
            Assert.Equal("1", Saved(file, bought));
        Assert.Equal("0", Saved(file, "strength"));
        Assert.Equal("0", Saved(file, "explosives"));
        Assert.Equal("16", Saved(file, "numKeys"));
        Assert.Equal("2", Saved(file, "chestLevel"));
    }

    [Fact]
    public void AfterTheFirstKnockoutTheTutorialLeadsToBuyingOpponent2WhoIsTheNextRunsOpponent()
    {
        // The announcer has one point of health left: the first launch knocks him out.
        string save = HostRun.ReturningPlayer("\"golds\":5000,\"curOpponentHealth\":1");
        // (A launch 90 frames into the ring meets the opponent's "normal" stance.)
        string output = HostRun.Play(save, "frames 60", "button bt_titleStart", "frames 60", "button launch", "frames 90",
            "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240", "tap 640 360", "frames 1460",
            "button bt_closeUnlock", "frames 200", "button missionContinue", "frames 240",
            // Only the way to the shop answers in the debrief, then only the opponents' tab, then only opponent2's card.
            "button bt_restartInDebrief", "frames 30", "screen", "button bt_GoToShopInDebrief", "frames 120",
            "button launch", "frames 30", "button tabOpponent", "frames 60", "screen",
            "button OpponentUnknown1", "frames 30", "button buyButton", "frames 60", "screen", "button bt_closePinataUpgraded", "frames 20",
            "button launch", "frames 120", "screen");
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[sc_debrief]", screens[0]);
        Assert.Contains("[opponentShop]", screens[1]);
        // Opponent2 costs 100 of the cash the debrief left.
        long cash = long.Parse(screens[0].Split("fieldTotalCash: ")[1].Split('\n')[0].Replace(" ", ""));
        Assert.Contains("money: " + UI.spacify(cash - 100) + "\n", screens[2]);
        Assert.Contains("opponentName: Bernerd\n", screens[3]);
        string file = HostRun.SaveFile(save);
        Assert.Equal("1", Saved(file, "opponent2"));
        Assert.Equal("1", Saved(file, "newOpponent"));
        Assert.Equal("true", Saved(file, "opponentsAvailable"));
    }
}
