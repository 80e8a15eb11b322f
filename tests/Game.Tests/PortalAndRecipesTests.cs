/*
 * Each test builds a save with HostRun.ReturningPlayer, plays a command list through HostRun.Play,
 * and then checks the captured screens and the saved file. Screens come back in the order their
 * "screen" commands ran. Command lists are put together in order from shared fragments: the way
 * from the title into the ring, and the press-pull-release that launches the character. The tests
 * cover the ring's portal button, runs in and out of the rift, the rift's door, and unlocking
 * recipes with saved pieces.
 */
using System.Linq;
using Xunit;

// The portal, the rift and the recipes, played through the host from the program's start.
public class PortalAndRecipesTests
{
    // From the title through the shop's launch button into the ring.
    static readonly string[] toRing = { "frames 60", "button bt_titleStart", "frames 60", "button launch", "frames 120" };
    // The character rests at 324,140: a press there, a pull back and down, and a release launch it.
    static readonly string[] launch = { "press 324 140", "press 300 120", "press 250 100", "frames 3", "release" };

    // A tap at the middle of a button's grid cell (BootScene.Btn), on the 1280 x 720 screen: every thumb of the recipe
    // book names its buttons bt_unlock and bt_open, so they are tapped where they are.
    static string Cell(int col, int row)
    {
        // Grid values are scaled by 2/3, multiplying before the integer division. Cell(5, 0) gives
        // (80 + 800) * 2 / 3 = 586 and 1020 * 2 / 3 = 680, so "tap 586 680"; Cell(6, 0) gives "tap
        // 693 680".
        return "tap " + (80 + 160 * col) * 2 / 3 + " " + (1020 - 80 * row) * 2 / 3;
    }

    static string[] Commands(params string[][] parts)
    {
        // Fragments are flattened in argument order, which is the order the host plays them, so a
        // fragment's place in the call is its place in the run.
        return parts.SelectMany(p => p).ToArray();
    }

    [Fact]
    public void ThePortalButtonInTheRingOpensThePortalAndTheRunGoesIntoTheRift()
    {
        string save = HostRun.ReturningPlayer("\"golds\":100,\"opponentsAvailable\":true,\"reachedBag\":true");
        // The portal is opened in the ring before the launch. The first screen comes 60 frames
        // into the run, while the HUD is showing; the second is the debrief after Continue.
        string output = HostRun.Play(save, Commands(toRing, new[] { "button bt_portal", "frames 30" }, launch,
            new[] { "frames 60", "screen", "frames 1500", "button missionContinue", "frames 240", "screen" }));
        string[] screens = HostRun.Screens(output);
        Assert.Contains("fieldRiftLevelHud: 1\n", screens[0]);
        Assert.Contains("[sc_debrief]", screens[1]);
        Assert.Contains("fieldRiftLevel: 1\n", screens[1]);
        string file = HostRun.SaveFile(save);
        // The rift reached and the open portal are both kept in the save, not just on screen.
        Assert.Contains("\"rift\": 1,", file);
        Assert.Contains("\"portalOpen\": true,", file);
        Assert.DoesNotContain("ERROR", output);
    }

    [Fact]
    public void ThePortalButtonIsInTheRingOnlyOnceTheStoryIsFinished()
    {
        string[] tap = { "button bt_portal", "frames 30" };
        // Both plays use the same commands; only reachedBag differs. Without it the host reports
        // the button missing, and with it the tap goes through.
        Assert.Contains("no button bt_portal on the screen", HostRun.Play(HostRun.ReturningPlayer("\"golds\":100"), Commands(toRing, tap)));
        Assert.Contains("tapped bt_portal", HostRun.Play(HostRun.ReturningPlayer("\"golds\":100,\"reachedBag\":true"), Commands(toRing, tap)));
    }

    [Fact]
    public void ClosingThePortalInTheRingKeepsTheRunOutOfTheRift()
    {
        // The portal starts out open, so the same bt_portal tap that opens it in the first test
        // closes it here.
        string save = HostRun.ReturningPlayer("\"golds\":100,\"opponentsAvailable\":true,\"portalOpen\":true,\"portalOpenedOnce\":true,\"rift\":1," +
            "\"reachedBag\":true");
        string output = HostRun.Play(save, Commands(toRing, new[] { "button bt_portal", "frames 30" }, launch,
            new[] { "frames 60", "screen", "frames 1500", "button missionContinue", "frames 240" }));
        string run = HostRun.Screens(output)[0];
        Assert.Contains("[hud_currentSpeed]", run);
        // A run HUD without the rift level field shows that this run is outside the rift.
        Assert.DoesNotContain("fieldRiftLevelHud", run);
        Assert.Contains("\"portalOpen\": false,", HostRun.SaveFile(save));
    }

    [Fact]
    public void TheRiftsDoorEndsTheRunWithARecipePieceAndTheNextRunGoesIntoTheNextRift()
    {
        // A player with every upgrade, a taco pepper for a perfect launch, fajitas and chili bombs, just after opening
        // the portal (rift 1, a new rift) after the story's ten doors (ten saved door slots), who stomps once a second,
        // goes through the run to the rift's door (1 000 000 in).
        string save = HostRun.ReturningPlayer("\"doors\":[" + string.Join(",", Enumerable.Repeat("null", 10)) + "]," +
            "\"golds\":500,\"opponentsAvailable\":true,\"portalOpen\":true,\"portalOpenedOnce\":true," +
            "\"rift\":1,\"newRift\":true,\"recipePieces\":3,\"reachedBag\":true,\"bounciness\":9,\"launchPower\":9,\"maxStomp\":9," +
            "\"oil\":9,\"strength\":8,\"speedometer\":9,\"cakecarver\":9,\"bodybuilding\":9,\"luck\":8,\"extractor\":8,\"copControl\":8," +
            "\"opponent1\":8,\"fuelFajita\":3,\"chiliBomb\":2,\"paparazziPepper\":1,\"characters\":[\"burritoBison\",\"pineapple\",\"pollo\"]");
        // 270 taps, 60 frames apart, give one stomp a second until the rift's door.
        string[] stomps = Enumerable.Range(0, 270).SelectMany(i => new[] { "tap 640 360", "frames 60" }).ToArray();
        // This reaches the ring like toRing, but pulls after 30 frames instead of 120.
        string[] perfectLaunch = { "frames 60", "button bt_titleStart", "frames 60", "button launch", "frames 30" };
        // The first run ends at the recipe piece popup, then goes through the debrief to the shop,
        // where a second launch is captured 60 frames in to read its rift level.
        string output = HostRun.Play(save, Commands(perfectLaunch, launch, new[] { "frames 240" }, stomps,
            new[] { "frames 600", "screen", "button bt_closeRecipePiece", "frames 600", "button missionContinue", "frames 240", "screen",
                "button bt_GoToShopInDebrief",
                "frames 120", "button launch", "frames 120" }, launch, new[] { "frames 60", "screen", "frames 15000", "button missionContinue", "frames 240" }));
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[sc_recipesPiecePopUp]", screens[0]);
        Assert.Contains("[sc_debrief]", screens[1]);
        Assert.Contains("fieldRiftLevel: 1\n", screens[1]);
        Assert.Contains("fieldRiftLevelHud: 2\n", screens[2]);
        string file = HostRun.SaveFile(save);
        Assert.Contains("\"rift\": 2,", file);
        // The door adds one piece to the three saved, and the rift goes from 1 to 2.
        Assert.Contains("\"recipePieces\": 4,", file);
        // The error check stops at the first debrief's shop button, so the later run is left out
        // of it.
        Assert.DoesNotContain("ERROR", output.Substring(0, output.IndexOf("> button bt_GoToShopInDebrief")));
    }

    [Fact]
    public void WithEnoughPiecesARecipeUnlocksAndOpensItsPage()
    {
        // recipe1 takes 3 pieces.
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":100,\"reachedBag\":true,\"recipePieces\":4"),
            "frames 60", "button bt_titleStart", "frames 60", "button bt_recipes", "frames 40", "screen",
            Cell(5, 0), "frames 20", Cell(6, 0), "frames 20", "screen");
        string[] screens = HostRun.Screens(output);
        Assert.Contains("[sc_recipes]\n  nbPieces: 4\n  numPieces: 3\n", screens[0]);
        Assert.Contains("[sc_recipe1]", screens[1]);
        Assert.Contains("[sc_recipes]\n  nbPieces: 1\n  numPieces: 6\n", screens[1]);
    }

    [Fact]
    public void ARecipeShortOfPiecesStaysLocked()
    {
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":100,\"reachedBag\":true,\"recipePieces\":2"),
            "frames 60", "button bt_titleStart", "frames 60", "button bt_recipes", "frames 40",
            Cell(5, 0), "frames 20", Cell(6, 0), "frames 20", "screen");
        string screen = HostRun.Screens(output)[0];
        Assert.Contains("[sc_recipes]\n  nbPieces: 2\n  numPieces: 3\n", screen);
        Assert.DoesNotContain("[sc_recipe1]", screen);
    }

    [Fact]
    public void WithoutTheBagTheRecipesButtonSaysTheBookIsMissing()
    {
        string output = HostRun.Play(HostRun.ReturningPlayer("\"golds\":100,\"recipePieces\":2"),
            "frames 60", "button bt_titleStart", "frames 60", "button bt_recipes", "button bt_recipesLocked", "frames 40", "screen");
        Assert.Contains("no button bt_recipes on the screen", output);
        string screen = HostRun.Screens(output)[0];
        Assert.Contains("[pop_missingRecipeBook]", screen);
        // Without the bag, the main screen's recipe count shows dashes instead of a number.
        Assert.Contains("numRecipesInMain1: --\n", screen);
        Assert.DoesNotContain("[sc_recipes]", screen);
    }
}
