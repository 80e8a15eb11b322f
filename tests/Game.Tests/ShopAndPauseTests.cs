using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The shop's upgrades and the pause of a run, played through the host from the program's start.
public class ShopAndPauseTests
{
    static string[] BuyBounciness = { "frames 60", "button bt_titleStart", "frames 60", "button tabMainchar", "frames 40",
        "button bt_cardBounciness", "frames 20", "button buyButton", "frames 20", "screen", "frames 30", "button bt_closePinataUpgraded",
        "frames 20", "button launch", "frames 60" };

    static string Saved(string save, string field)
    {
        string file = HostRun.SaveFile(save);
        return Regex.Match(file, "\"" + field + "\": ?([0-9]+)").Groups[1].Value;
    }

    [Fact]
    public void AReturningPlayerBuysAnUpgradeWithSavedCoinsAndThePurchaseIsSaved()
    {
        string save = HostRun.ReturningPlayer("\"golds\":5000");
        string output = HostRun.Play(save, BuyBounciness);
        Assert.Contains("tapped buyButton", output);
        Assert.Contains("money: 3 500\n", HostRun.Screens(output)[0]);
        Assert.Equal("3500", Saved(save, "golds"));
        Assert.Equal("1", Saved(save, "bounciness"));
        Assert.DoesNotContain("ERROR", output);
    }

    [Fact]
    public void WithNotEnoughCoinsNothingIsBought()
    {
        string save = HostRun.ReturningPlayer("\"golds\":1000");
        string output = HostRun.Play(save, BuyBounciness);
        Assert.Contains("tapped buyButton", output);
        Assert.Contains("money: 1 000\n", HostRun.Screens(output)[0]);
        Assert.Equal("1000", Saved(save, "golds"));
        Assert.True(Saved(save, "bounciness") is "" or "0");
    }

    [Fact]
    public void PauseFreezesTheRunAndResumeLetsItGoOn()
    {
        string save = HostRun.NewSaveFolder();
        string output = HostRun.Play(save, "frames 120", "button bt_titleStart", "frames 120", "button bt_comicNext1", "frames 60",
            "button bt_comicNext2", "frames 60", "button bt_comicPlay", "frames 60",
            "press 324 140", "press 300 120", "press 250 100", "frames 3", "release", "frames 240",
            "tap 640 360", "frames 60", "button bt_pause", "frames 5", "screen", "frames 60", "screen",
            "button bt_resume", "frames 5", "screen", "frames 60", "screen");
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[sc_pause]", screens[0]);
        Assert.Equal(Hud(screens[0]), Hud(screens[1]));
        Assert.DoesNotContain("[sc_pause]", screens[2]);
        Assert.NotEqual(Hud(screens[2]), Hud(screens[3]));
    }

    // The run's speed and cash as the HUD shows them.
    internal static string Hud(string screen)
    {
        return Regex.Match(screen, "hud_currentSpeed: [0-9]+").Value + " " + Regex.Match(screen, "hud_cashThisRun: [0-9 ]+").Value;
    }
}
