using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The money shop (Unity IAP with Kongregate receipt verification) and its flash sale; the rewarded video ads are tested
// where they pay (ChestTests, PinataTests).
public class StoreAndAdsTests
{
    // Boots the game in this process from a returning player's save and goes on to the shop, with the analytics
    // records cleared, as in a new process.
    internal static void BootToTheShop(string save)
    {
        Engine.Reset();
        Kongregate.KongregateAnalytics.records.Clear();
        // As in a new process: an earlier boot in this one left the audio controller marked as loaded, the store
        // initialised, the clock marked as started and its handlers on the ad network's events.
        foreach (FieldInfo handlers in typeof(SupersonicEvents).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            handlers.SetValue(null, null);
        LoadAudioController.loaded = false;
        KongregateGameObject.IAPInitialized = false;
        typeof(KongregateGameObject).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(RealTimeClock).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Program.Boot(save);
        FramesUntilShown("sc_titleScreen");
        Program.Frames(30);
        Screens.TapButton("bt_titleStart");
        FramesUntilShown("sc_shop");
        Program.Frames(30);
    }

    internal static void FramesUntilShown(string page)
    {
        for (int i = 0; i < 600 && !Screens.ShownPages().Contains(page); i++)
            Program.Frames(1);
        Assert.Contains(page, Screens.ShownPages());
    }

    internal static void Tap(string button, int frames)
    {
        Assert.StartsWith("tapped", Screens.TapButton(button));
        Program.Frames(frames);
    }

    static string[] Purchases()
    {
        return Kongregate.KongregateAnalytics.records.Where(r => r.call != "AddEvent").Select(r => r.call + " " + r.name).ToArray();
    }

    // A section of the money shop shows its offers on the cards, with the store's prices; a card's buy goes to the
    // store, which answers unpaid: the purchase is reported failed and nothing is granted; the close goes back to the shop.
    [Fact]
    public void AMoneyShopSectionShowsItsOffersWithPricesAndABuyLeftUnpaidGrantsNothing()
    {
        string save = HostRun.ReturningPlayer("\"golds\":500");
        string seed = HostRun.SaveFile(save);
        BootToTheShop(save);
        Tap("bt_moneyShop", 30);
        Tap("bt_moneySection1", 60);
        string section = Screens.Describe();
        Assert.Contains("title: 3 Super Piñatas\n", section);
        Assert.Contains("priceDynamic: $", section);
        Tap("moneyCard1", 30);
        Assert.Equal(new[] { "StartPurchase " + Application.bundleIdentifier + ".t03_pinatas2", "FinishPurchase FAIL" }, Purchases());
        Assert.Equal(0, (int)SaveObject.Get<KongStats>().nP);
        Assert.Equal(seed, HostRun.SaveFile(save));
        Tap("bt_closeMoneyShop", 30);
        Assert.DoesNotContain("sc_BuyWithMoney", Screens.ShownPages());
        Assert.Contains("sc_shop", Screens.ShownPages());
        Engine.Reset();
    }

    // The store takes the payment (the test's own switch), but Kongregate refuses the receipt: nothing is granted.
    [Fact]
    public void APaidPurchaseWhoseReceiptKongregateRefusesGrantsNothing()
    {
        string save = HostRun.ReturningPlayer("\"golds\":500");
        string seed = HostRun.SaveFile(save);
        BootToTheShop(save);
        Tap("bt_moneyShop", 30);
        Tap("bt_moneySection2", 60);
        StandInStore.PurchasesSucceed = true;
        try
        {
            Tap("moneyCard0", 30);
        }
        finally
        {
            StandInStore.PurchasesSucceed = false;
        }
        var purchases = Purchases();
        Assert.Contains(purchases, p => p.StartsWith("StartPurchase ") && p.EndsWith(".t08_noad"));
        Assert.Contains("FinishPurchase RECEIPT_FAIL", purchases);
        Assert.DoesNotContain("FinishPurchase SUCCESS", purchases);
        Assert.False((bool)SaveObject.Get<KongStats>().na);
        Assert.Equal(500L, (long)SaveObject.Get<Progress>().golds);
        Assert.Equal(seed, HostRun.SaveFile(save));
        Engine.Reset();
    }

    // A debrief with a sale pending shows it at both prices; its close goes on with the debrief.
    [Fact]
    public void ADebriefWithASalePendingShowsItAtBothPrices()
    {
        string save = HostRun.ReturningPlayer("\"golds\":500,\"currentSale\":\"t08_noad\"");
        string output = HostRun.Play(save, "frames 60", "button bt_titleStart", "frames 60", "button launch", "frames 120",
            "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240", "tap 640 360", "frames 1460",
            "screen", "button bt_closeSale", "frames 30", "screen");
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[sc_newSale]\n  title: No Ads\n  flashSaleOriginalPriceDynamic: $3.99\n  flashSaleRebatePriceDynamic: $1.99\n", screens[0]);
        Assert.DoesNotContain("[sc_newSale]", screens[1]);
        Assert.Contains("\"wasInSale\": true,", HostRun.SaveFile(save));
        Assert.DoesNotContain("ERROR", output);
    }

    // A running sale (here the super pinatas') shows its badge on the shop's way to the money shop, which opens on the
    // offer's section, its tab flashing; a player without super pinatas sees their buy there, not their pack.
    [Fact]
    public void ARunningSaleShowsItsBadgesAndAPlayerWithoutSuperPinatasSeesNoSuperPinataPack()
    {
        BootToTheShop(HostRun.ReturningPlayer("\"golds\":500,\"currentSale\":\"t12_superpinatas\",\"wasInSale\":true"));
        Assert.True(UI.Get("bt_moneyShop").transform.FindChild("flashBadge").gameObject.activeSelf);
        Tap("bt_moneyShop", 60);
        Assert.Contains("sc_BuyWithMoneySection3", Screens.ShownPages());
        Assert.True(UI.Get("bt_moneySection3").transform.FindChild("myFlash").gameObject.activeSelf);
        Assert.False(UI.Get("bt_moneySection1").transform.FindChild("myFlash").gameObject.activeSelf);
        string screen = Screens.Describe();
        Assert.Contains("title: Super Piñatas\n", screen);
        Assert.DoesNotContain("title: 1 Piñata\n", screen);
        Engine.Reset();
    }
}
