using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static StoreAndAdsTests;

// The chest, its rewarded video and the second chest bought through the store, played through the host from
// the program's start.
public class ChestTests
{
    [Fact]
    public void AReturningPlayerOpensTheFullChestFromTheHubAndCollectsItsGold()
    {
        // A level 2 chest left alone for longer than it takes to fill holds its most, 5000.
        string save = HostRun.ReturningPlayer("\"golds\":100,\"chestLevel\":2,\"numKeys\":14");
        string output = HostRun.Play(save, "frames 60", "button bt_titleStart", "frames 60", "button bt_shopToHub", "frames 60",
            "button bt_hubToChest", "frames 40", "screen", "button bt_getChestMoney", "frames 20", "button bt_collectChest",
            "frames 400", "screen");
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[sc_chest]", screens[0]);
        Assert.Contains("chestMoney: 5 000\n", screens[0]);
        Assert.Contains("chestMoney: 0\n", screens[1]);
        Assert.Contains("money: 5 100\n", screens[1]);
        string file = HostRun.SaveFile(save);
        Assert.Contains("\"golds\": 5100,", file);
        Assert.Contains("\"goldsInChest\": 0,", file);
    }

    [Fact]
    public void WithTheKeysForTheFirstChestTheHubOffersToUnlockItAndTheNewLevelIsSaved()
    {
        string save = HostRun.ReturningPlayer("\"golds\":100,\"chestLevel\":1,\"numKeys\":14");
        string output = HostRun.Play(save, "frames 60", "button bt_titleStart", "frames 60", "button bt_shopToHub", "frames 60",
            "button bt_hubToChest", "frames 40", "screen", "button bt_unlockChest", "frames 40", "button bt_closePinataTimeUnlocked",
            "frames 20", "button bt_hubToChest", "frames 40", "screen");
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[pop_chestUnlockFirst]", screens[0]);
        Assert.Contains("[sc_chest]", screens[1]);
        Assert.Contains("\"chestLevel\": 2,", HostRun.SaveFile(save));
    }

    // The popup holds the hub until it is closed.
    [Fact]
    public void WithTooFewKeysForTheFirstChestTheHubAsksForMoreKeysUntilThePopupCloses()
    {
        // The first chest (level 2) takes 14 keys.
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":100,\"chestLevel\":1,\"numKeys\":3"), "frames 60", "button bt_titleStart", "frames 60", "button bt_shopToHub",
            "frames 60", "button bt_hubToChest", "frames 40", "button bt_hubToShop", "frames 60", "screen", "button bt_closeNeedKeys",
            "frames 20", "button bt_hubToShop", "frames 60", "screen");
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[pop_chestNeedMoreKeys]", screens[0]);
        Assert.Contains("[sc_hub]", screens[0]);
        Assert.DoesNotContain("[sc_chest]", screens[0]);
        Assert.DoesNotContain("[pop_chestNeedMoreKeys]", screens[1]);
        Assert.Contains("[sc_shop]", screens[1]);
    }

    // The chest page shows the gold in the chest and its capacity, and the second chest's button its price; before the
    // first chest level the shop parks its key block out of sight.
    [Fact]
    public void TheChestPageShowsItsGoldCapacityAndSecondChestPriceAndTheShopHasNoKeysBeforeTheFirstChest()
    {
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":100,\"chestLevel\":2"), "frames 60", "button bt_titleStart",
            "frames 60", "button bt_shopToHub", "frames 60", "button bt_hubToChest", "frames 40", "screen");
        Assert.Contains("chestMoneyField: 5 000\n  chestTotalMoneyField: 5 000\n  bt_getSecondChest: $3.99\n", HostRun.Screens(output)[0]);
        BootToTheShop(HostRun.ReturningPlayer("\"golds\":100"));
        Assert.True(UI.Get("KeyText1").transform.position.x < -5000f);
        Engine.Reset();
    }

    // The chest's collect offers a rewarded video, reported as the double-chest offer; watched to its end, the chest
    // pays double (the single pay is 5 500).
    [Fact]
    public void WatchingTheRewardedVideoAtTheChestDoublesItsGold()
    {
        string save = HostRun.ReturningPlayer("\"golds\":500,\"chestLevel\":2,\"goldsInChest\":100");
        BootToTheShop(save);
        Tap("bt_shopToHub", 60);
        Tap("bt_hubToChest", 60);
        Assert.Contains("chestMoney: 5 000\n", Screens.Describe());
        Tap("bt_getChestMoney", 30);
        Assert.Contains("pop_getChest", Screens.ShownPages());
        Tap("bt_chestTwiceAd", 400);
        var adStart = Kongregate.KongregateAnalytics.records.Single(r => r.name == "ad_start");
        Assert.Equal("Double chest offer", adStart.fields["context_of_offer"]);
        Assert.DoesNotContain("pop_getChest", Screens.ShownPages());
        Assert.Contains("money: 10 500\n", Screens.Describe());
        string file = HostRun.SaveFile(save);
        Assert.Contains("\"golds\": 10500,", file);
        Assert.Contains("\"adsWatchedChest\": 1,", file);
        Engine.Reset();
    }

    // The store's payment and Kongregate's receipt both let through by the test: the second chest bought from the chest
    // page's popup, at the store's price, comes with its gauge in its button's place.
    [Fact]
    public void ThePaidSecondChestComesWithItsGaugeInPlaceOfItsButton()
    {
        BootToTheShop(HostRun.ReturningPlayer("\"golds\":500,\"chestLevel\":2"));
        Tap("bt_shopToHub", 60);
        Tap("bt_hubToChest", 60);
        Transform chest = UI.Get("sc_chest").transform;
        Assert.False(chest.FindChild("secondChest").gameObject.activeSelf);
        Tap("bt_getSecondChest", 30);
        Assert.Contains("[pop_buyChest]\n  textForChestBuy: $3.99\n", Screens.Describe());
        StandInStore.PurchasesSucceed = Kongregate.KongregateMtx.ReceiptsValid = true;
        try
        {
            Tap("bt_buySecondChest", 30);
        }
        finally
        {
            StandInStore.PurchasesSucceed = Kongregate.KongregateMtx.ReceiptsValid = false;
        }
        Assert.True((bool)SaveObject.Get<KongStats>().bc);
        Assert.NotNull(chest.FindChild("secondChest").GetComponentInChildren<MovieClip>());
        Assert.True(chest.FindChild("secondChestGauge").gameObject.activeInHierarchy);
        Assert.False(UI.Get("bt_getSecondChest", true).gameObject.activeSelf);
        Engine.Reset();
    }
}
