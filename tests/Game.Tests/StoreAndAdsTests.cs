using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The money shop (Unity IAP with Kongregate receipt verification) and the rewarded video ads.
public class StoreAndAdsTests
{
    const string Seed = "{\"Progress\":{\"golds\":500,\"firstLaunch\":false}}";

    static string SavedPlayer()
    {
        string save = HostRun.ReturningPlayer("\"golds\":500");
        Assert.Equal(Seed, HostRun.SaveFile(save));
        return save;
    }

    // Boots the game in this process from a returning player's save and goes on to the shop, with the analytics
    // records cleared, as in a new process.
    internal static void BootToTheShop(string save)
    {
        Engine.Reset();
        Kongregate.KongregateAnalytics.records.Clear();
        // As in a new process: an earlier boot in this one left the audio controller marked as loaded and the store
        // initialised.
        LoadAudioController.loaded = false;
        KongregateGameObject.IAPInitialized = false;
        typeof(KongregateGameObject).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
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

    // Each section of the money shop shows its offers on the cards, with the store's prices; a card's buy goes to the
    // store, which answers unpaid, so nothing is granted; the close goes back to the shop.
    [Fact]
    public void EachMoneyShopSectionShowsItsOffersWithPricesAndItsBuysEndUnpaid()
    {
        string save = SavedPlayer();
        string output = HostRun.Play(save, "frames 60", "button bt_titleStart", "frames 60", "button bt_moneyShop", "frames 30",
            "button bt_moneySection1", "frames 60", "screen", "button moneyCard1", "frames 30",
            "button bt_moneySection2", "frames 60", "screen", "button moneyCard0", "frames 30",
            "button bt_moneySection3", "frames 60", "screen", "button moneyCard0", "frames 30",
            "button bt_closeMoneyShop", "frames 30", "screen");
        string[] screens = HostRun.Screens(output);
        string[] offers = { "t03_pinatas2", "t08_noad", "t12_superpinatas" };
        for (int s = 0; s < offers.Length; s++)
        {
            Assert.Contains("title: " + offers[s] + "\n", screens[s]);
            Assert.Contains("priceDynamic: $", screens[s]);
            Assert.Contains("store: " + Application.bundleIdentifier + "." + offers[s] + " declined (unpaid)", output);
        }
        Assert.DoesNotContain("sc_BuyWithMoney", screens[3]);
        Assert.Contains("[sc_shop]", screens[3]);
        Assert.Equal(Seed, HostRun.SaveFile(save));
        Assert.DoesNotContain("ERROR", output);
    }

    // The store takes the payment (the test's own switch), but Kongregate refuses the receipt: nothing is granted.
    [Fact]
    public void APaidPurchaseWhoseReceiptKongregateRefusesGrantsNothing()
    {
        string save = SavedPlayer();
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
        Assert.Equal(Seed, HostRun.SaveFile(save));
        Engine.Reset();
    }

    // A debrief with a sale pending shows it at both prices; its buy goes to the store for the flash product and ends
    // unpaid; its close goes on with the debrief.
    [Fact]
    public void ADebriefWithASalePendingShowsItAndItsBuyEndsUnpaid()
    {
        string save = HostRun.ReturningPlayer("\"golds\":500,\"currentSale\":\"t08_noad\"");
        string output = HostRun.Play(save, "frames 60", "button bt_titleStart", "frames 60", "button launch", "frames 120",
            "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240", "tap 640 360", "frames 1460",
            "screen", "button saleCard", "frames 30", "button bt_closeSale", "frames 30", "screen");
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[sc_newSale]\n  title: t08_noad\n  flashSaleOriginalPriceDynamic: $3.99\n  flashSaleRebatePriceDynamic: $1.99\n", screens[0]);
        Assert.Contains("store: " + Application.bundleIdentifier + ".t06_noad_flash declined (unpaid)", output);
        Assert.DoesNotContain("[sc_newSale]", screens[1]);
        string file = HostRun.SaveFile(save);
        Assert.Contains("\"wasInSale\": true,", file);
        Assert.Contains("\"na\": false,", file);
        Assert.DoesNotContain("ERROR", output);
    }

    // The chest's collect offers a rewarded video; watched to its end, the chest pays double (the single pay is 5 500).
    [Fact]
    public void WatchingTheRewardedVideoAtTheChestDoublesItsGold()
    {
        string save = HostRun.ReturningPlayer("\"golds\":500,\"chestLevel\":2,\"goldsInChest\":100");
        string output = HostRun.Play(save, "frames 60", "button bt_titleStart", "frames 60", "button bt_shopToHub", "frames 60",
            "button bt_hubToChest", "frames 60", "screen", "button bt_getChestMoney", "frames 30", "screen",
            "button bt_chestTwiceAd", "frames 400", "screen");
        string[] screens = HostRun.Screens(output);
        Assert.Contains("chestMoney: 5 000\n", screens[0]);
        Assert.Contains("[pop_getChest]", screens[1]);
        Assert.DoesNotContain("[pop_getChest]", screens[2]);
        Assert.Contains("money: 10 500\n", screens[2]);
        string file = HostRun.SaveFile(save);
        Assert.Contains("\"golds\": 10500,", file);
        Assert.Contains("\"adsWatchedChest\": 1,", file);
    }

    // The chest page offers the second chest at the store's price; its buy ends unpaid. The chest's video is reported
    // as the double-chest offer.
    [Fact]
    public void TheChestPageSellsTheSecondChestUnpaidAndReportsItsVideoAsTheDoubleChestOffer()
    {
        string save = HostRun.ReturningPlayer("\"golds\":500,\"chestLevel\":2,\"goldsInChest\":100");
        BootToTheShop(save);
        Tap("bt_shopToHub", 60);
        Tap("bt_hubToChest", 60);
        Tap("bt_secondChest", 30);
        Assert.Contains("[pop_buyChest]\n  textForChestBuy: $3.99\n", Screens.Describe());
        Tap("bt_buySecondChest", 30);
        Assert.Equal(new[] { "StartPurchase " + Application.bundleIdentifier + ".t05_doublechest", "FinishPurchase FAIL" }, Purchases());
        Assert.False((bool)SaveObject.Get<KongStats>().bc);
        Tap("bt_getChestMoney", 30);
        Tap("bt_chestTwiceAd", 0);
        var adStart = Kongregate.KongregateAnalytics.records.Single(r => r.name == "ad_start");
        Assert.Equal("Double chest offer", adStart.fields["context_of_offer"]);
        // The video plays to its end, as the game's state after it is the process's.
        Program.Frames(400);
        Engine.Reset();
    }
}
