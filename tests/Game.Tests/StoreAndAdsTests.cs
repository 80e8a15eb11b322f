using System.IO;
using System.Linq;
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

    [Fact]
    public void BuyingNoAdsInTheMoneyShopIsUnpaidSoNothingIsGrantedAndTheSaveIsUnchanged()
    {
        string save = SavedPlayer();
        string output = HostRun.Play(save, "frames 60", "button bt_titleStart", "frames 60", "button bt_moneyShop", "frames 30",
            "button bt_buyNoAd", "frames 60", "screen");
        Assert.Contains("tapped bt_buyNoAd", output);
        string after = HostRun.Screens(output)[0];
        Assert.Contains("[sc_BuyWithMoney]", after);
        Assert.Contains("money: 500\n", after);
        Assert.Equal(Seed, HostRun.SaveFile(save));
        Assert.DoesNotContain("ERROR", output);
    }

    internal static void FramesUntilShown(string page)
    {
        for (int i = 0; i < 600 && !Screens.ShownPages().Contains(page); i++)
            Program.Frames(1);
        Assert.Contains(page, Screens.ShownPages());
    }

    // The store takes the payment (the test's own switch), but Kongregate refuses the receipt: nothing is granted.
    [Fact]
    public void APaidPurchaseWhoseReceiptKongregateRefusesGrantsNothing()
    {
        string save = SavedPlayer();
        Engine.Reset();
        Kongregate.KongregateAnalytics.records.Clear();
        // As in a new process: an earlier boot in this one left the audio controller marked as loaded.
        LoadAudioController.loaded = false;
        Program.Boot(save);
        FramesUntilShown("sc_titleScreen");
        Program.Frames(30);
        Screens.TapButton("bt_titleStart");
        FramesUntilShown("sc_shop");
        Program.Frames(30);
        Screens.TapButton("bt_moneyShop");
        FramesUntilShown("sc_BuyWithMoney");
        Program.Frames(10);
        StandInStore.PurchasesSucceed = true;
        try
        {
            Assert.StartsWith("tapped", Screens.TapButton("bt_buyNoAd"));
            Program.Frames(30);
        }
        finally
        {
            StandInStore.PurchasesSucceed = false;
        }
        var purchases = Kongregate.KongregateAnalytics.records.Where(r => r.call != "AddEvent").Select(r => r.call + " " + r.name).ToList();
        Assert.Contains(purchases, p => p.StartsWith("StartPurchase ") && p.EndsWith(".t08_noad"));
        Assert.Contains("FinishPurchase RECEIPT_FAIL", purchases);
        Assert.DoesNotContain("FinishPurchase SUCCESS", purchases);
        Assert.False((bool)SaveObject.Get<KongStats>().na);
        Assert.Equal(500L, (long)SaveObject.Get<Progress>().golds);
        Assert.Equal(Seed, HostRun.SaveFile(save));
        Engine.Reset();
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
}
