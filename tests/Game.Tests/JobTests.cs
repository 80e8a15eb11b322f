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
}
