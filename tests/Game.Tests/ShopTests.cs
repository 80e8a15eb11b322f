using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using I2.Loc;
using UnityEngine;
using Xunit;

// The whole shop with its keys and its consumables, and the first-opponent tutorial, played
// through the host.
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
        Assert.Contains("title: Bernerd\n", screens[2]);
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
            "button bt_closeUnlock", "frames 130", "button bt_closeUnlock", "frames 200", "button missionContinue",
            "frames 240",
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

    // The detail card of a chosen upgrade: its title, description, price and level; with a discount held, the price
    // to pay under the full one, the total and a ticket per discount; after the purchase the next price and level
    // (the discount spent), and "max level" at the last.
    [Fact]
    public void TheDetailCardShowsTheChosenUpgradesTextsPriceDiscountAndLevel()
    {
        string save = HostRun.ReturningPlayer("\"golds\":5000,\"oil\":9,\"discounts\":{\"launchPower\":[0.5]}");
        string output = HostRun.Play(save, "frames 60", "button bt_titleStart", "frames 60", "button tabMainchar", "frames 40",
            "button bt_cardLaunchPower", "frames 30", "screen", "button buyButton", "frames 60", "screen", "button bt_closePinataUpgraded", "frames 20", "button bt_cardOil", "frames 30",
            "screen");
        string[] screens = HostRun.Screens(output);
        Assert.Contains("title: Launch Power\n  price: 450\n  discountedPrice: 225\n  discount: 50%\n  ticket: -50%\n  level: 0\n" +
            "  description: Get launched out of the ring faster.\n", screens[0]);
        Assert.Contains("money: 4 775\n", screens[1]);
        Assert.Contains("price: 6 100\n  level: 1\n", screens[1]);
        Assert.Contains("got: 1\n", screens[1]);
        Assert.DoesNotContain("discountedPrice", screens[1]);
        Assert.Contains("title: Oil\n  price: max level\n  level: MAX\n", screens[2]);
    }

    // Every card's title and description, and the text of a locked card, have their text in each language: no
    // term shows, and a description differs from the English one.
    [Fact]
    public void EveryCardShowsItsTitleAndDescriptionInEachLanguage()
    {
        StoreAndAdsTests.BootToTheShop(HostRun.ReturningPlayer("\"golds\":500"));
        Transform extension = GameObject.Find("itemExtension").transform;
        ShopItem[] cards = extension.parent.GetComponentsInChildren<ShopItem>(true).Where(c => !c.consumable).ToArray();
        tk2dTextMesh title = extension.FindChild("buyButton/card/title").GetComponent<tk2dTextMesh>();
        tk2dTextMesh description = extension.FindChild("description").GetComponent<tk2dTextMesh>();
        var english = new Dictionary<string, string>();
        foreach (string language in new[] { "English", "French", "Italian (Italy)", "Portuguese (Brazil)", "Spanish (Castilian)",
            "German (Germany)", "Russian", "Japanese", "Korean", "Chinese (Traditional)", "Chinese (Simplified)" })
        {
            LocalizationManager.CurrentLanguage = language;
            foreach (ShopItem card in cards)
                foreach (bool open in new[] { true, false })
                {
                    if (card.availableInfo == null && !open) continue;
                    if (card.availableInfo != null) card.availableInfo.SetValue(SaveObject.Get<Progress>(), open);
                    card.UpdateMe(true);
                    FPI.shopItemExtension.showItem(card);
                    title.transform.parent.SendMessage("FlipTransition");
                    if (open) Assert.NotEqual(card.curTitle, title.text);
                    Assert.NotEqual(card.curDescription, description.text);
                    if (language == "English") english[card.curDescription] = description.text;
                    else Assert.NotEqual(english[card.curDescription], description.text);
                }
        }
        Assert.Equal(26, cards.Length);
        LocalizationManager.CurrentLanguage = "English";
        Engine.Reset();
    }

    // A new player's shop has neither the consumables' nor the opponents' tab; a run that knocks the first opponent
    // out and passes the third door unlocks both in its debrief (a player with every upgrade, stomping once a second).
    [Fact]
    public void TheConsumablesAndOpponentsTabsAppearAfterTheDebriefThatUnlocksThem()
    {
        string save = HostRun.ReturningPlayer("\"golds\":500,\"bounciness\":9,\"launchPower\":9,\"maxStomp\":9,\"oil\":9," +
            "\"strength\":8,\"speedometer\":9,\"cakecarver\":9,\"bodybuilding\":9,\"luck\":8,\"extractor\":8,\"copControl\":8," +
            "\"curOpponentHealth\":1,\"characters\":[\"burritoBison\",\"pineapple\",\"pollo\"],\"listOfCaughtSpecials\":[1,2,3,4,5,6,66]");
        var commands = new List<string> { "frames 60", "button bt_titleStart", "frames 60", "button tabConsumables",
            "button tabOpponent", "button launch", "frames 90", "press 324 140", "press 300 120", "press 250 100", "frames 3",
            "release", "frames 240" };
        for (int i = 0; i < 125; i++) commands.AddRange(new[] { "tap 640 360", "frames 60" });
        commands.AddRange(new[] { "frames 600", "screen", "button bt_closeUnlock", "frames 130", "button bt_closeUnlock", "frames 200",
            "screen", "button bt_closeUnlock", "frames 130", "button bt_closeUnlock", "frames 200", "button missionContinue", "frames 240", "button bt_GoToShopInDebrief", "frames 120",
            "button tabConsumables", "button tabOpponent", "frames 60", "screen" });
        string output = HostRun.Play(save, commands.ToArray());
        string[] screens = HostRun.Screens(output);
        Assert.Contains("> button tabConsumables\nno button tabConsumables on the screen\n> button tabOpponent\nno button", output);
        Assert.Contains("cardTitle: Opponents\n", screens[0]);
        Assert.Contains("cardTitle: Consumables\n", screens[1]);
        Assert.Contains("> button tabConsumables\ntapped tabConsumables at 373 627\n> button tabOpponent\ntapped", output);
        Assert.Contains("[opponentShop]", screens[2]);
    }

    static bool Badge(string button)
    {
        return UI.Get<UIButton>(button).transform.FindChild("badge/visual").gameObject.activeSelf;
    }

    // The badge of a shop tab shows while its section has something that can be bought, the hub's while the shop
    // has; they go once it is bought and nothing else can be (500: launch power 450, opponent2 100, the pogo 750).
    [Fact]
    public void TheShopsBadgesShowWhileSomethingCanBeBoughtAndGoOnceItIsBought()
    {
        StoreAndAdsTests.BootToTheShop(HostRun.ReturningPlayer("\"golds\":500,\"opponentsAvailable\":true"));
        Assert.True(Badge("tabMainchar") && Badge("tabOpponent"));
        Assert.False(Badge("tabEnemies"));
        StoreAndAdsTests.Tap("bt_shopToHub", 60);
        Assert.True(Badge("bt_hubToShop"));
        StoreAndAdsTests.Tap("bt_hubToShop", 60);
        StoreAndAdsTests.Tap("tabMainchar", 40);
        StoreAndAdsTests.Tap("bt_cardLaunchPower", 30);
        StoreAndAdsTests.Tap("buyButton", 60);
        Assert.False(Badge("tabMainchar") || Badge("tabOpponent") || Badge("bt_hubToShop"));
        Engine.Reset();
    }

    [Fact]
    public void BuyingATacoPepperInTheConsumablesShopTakesItsPriceAndKeepsThePepper()
    {
        string save = HostRun.ReturningPlayer("\"golds\":300000000,\"consumablesAvailable\":true");
        string output = HostRun.Play(save, "frames 60", "button bt_titleStart", "frames 60", "button tabConsumables", "frames 40",
            "button bt_buyPepper", "frames 40", "screen", "button launch", "frames 30");
        string shop = HostRun.Screens(output)[0];
        Assert.Contains("money: 50 000 000\n", shop);
        Assert.Contains("tacoText: 1\n", shop);
        string file = HostRun.SaveFile(save);
        Assert.Contains("\"paparazziPepper\": 1,", file);
    }

}
