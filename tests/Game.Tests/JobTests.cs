using Xunit;

// The jobs, played through the host as a player would, each from the program's start.
public class JobTests
{
    [Fact]
    public void BootShowsTheTitleScreenAndATapGoesOnToTheComicOnTheFirstLaunch()
    {
        string save = HostRun.NewSaveFolder();
        string output = HostRun.Play(save, "frames 120", "screen", "button bt_titleStart", "frames 120", "screen");
        string[] screens = HostRun.Screens(output);
        string title = screens[0];
        Assert.Contains("[sc_titleScreen]", title);
        Assert.Contains("text_to_play: button start touch", title);
        string after = screens[1];
        Assert.Contains("[comicStrip_begin1]", after);
        Assert.DoesNotContain("[sc_titleScreen]", after);
        Assert.DoesNotContain("ERROR", output);
    }

    static string SavedPlayer(long golds)
    {
        string save = HostRun.NewSaveFolder();
        System.IO.File.WriteAllText(System.IO.Path.Combine(save, "_save_.json"),
            "{\"Progress\":{\"golds\":" + golds + ",\"firstLaunch\":false}}");
        return save;
    }

    [Fact]
    public void AReturningPlayerGoesFromTheTitleToTheHubAndShopWithTheSavedCash()
    {
        string output = HostRun.Play(SavedPlayer(500), "frames 60", "button bt_titleStart", "frames 60", "screen");
        string shop = HostRun.Screens(output)[0];
        Assert.Contains("[sc_mainBG]\n  money: 500", shop);
        Assert.Contains("[sc_shop]", shop);
        Assert.DoesNotContain("comicStrip", shop);
    }

    [Fact]
    public void ResettingFromTheSettingsStartsANewGame()
    {
        string save = SavedPlayer(500);
        string output = HostRun.Play(save, "frames 60", "button bt_titleStart", "frames 60", "button bt_settings", "frames 40",
            "button bt_Restart", "frames 40", "button bt_yesReset", "frames 120", "screen");
        Assert.Contains("[sc_titleScreen]", HostRun.Screens(output)[0]);
        string file = System.IO.File.ReadAllText(System.IO.Path.Combine(save, "_save_.json"));
        Assert.Contains("\"golds\": 0,", file);
        Assert.Contains("\"firstLaunch\": true,", file);
    }
}
