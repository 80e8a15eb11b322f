using System.IO;
using Xunit;

// The chest (job 18), played through the host from the program's start.
public class ChestAndConsumablesTests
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

    // The chest page shows the gold in the chest and its capacity, and the second chest's button its price; before the
    // first chest level the shop parks its key block out of sight.
    [Fact]
    public void TheChestPageShowsItsGoldCapacityAndSecondChestPriceAndTheShopHasNoKeysBeforeTheFirstChest()
    {
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":100,\"chestLevel\":2"), "frames 60", "button bt_titleStart",
            "frames 60", "button bt_shopToHub", "frames 60", "button bt_hubToChest", "frames 40", "screen");
        Assert.Contains("chestMoneyField: 5 000\n  chestTotalMoneyField: 5 000\n  bt_getSecondChest: $3.99\n", HostRun.Screens(output)[0]);
        StoreAndAdsTests.BootToTheShop(HostRun.ReturningPlayer("\"golds\":100"));
        Assert.True(UI.Get("KeyText1").transform.position.x < -5000f);
        UnityEngine.Engine.Reset();
    }
}
