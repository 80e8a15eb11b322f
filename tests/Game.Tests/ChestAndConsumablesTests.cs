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

    [Fact]
    public void WithTooFewKeysForTheFirstChestTheHubAsksForMoreKeys()
    {
        // The first chest (level 2) takes 14 keys.
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":100,\"chestLevel\":1,\"numKeys\":3"), "frames 60", "button bt_titleStart", "frames 60", "button bt_shopToHub",
            "frames 60", "button bt_hubToChest", "frames 40", "screen");
        string screen = HostRun.Screens(output)[0];
        Assert.Contains("[pop_chestNeedMoreKeys]", screen);
        Assert.DoesNotContain("[sc_chest]", screen);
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
