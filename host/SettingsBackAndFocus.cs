// The settings' quality button, the pages that the back key closes, the flashes that hide themselves, the texts that
// take the dynamic font in the languages that need it, and the start's `focus` command.
using I2.Loc;
using UnityEngine;

public static partial class BootScene
{
    // The pages Escape closes: FPI.ConfirmPage echoes "return", and a shown page's UIReactionReturn answers it with
    // the function its close button calls, HideMe for these (and for the two without one, pop_buyChest and
    // pop_chestUnlockFirst, and for the rating flow's thanks page: it is only up over sc_rateGamePop, whose
    // HideRatingFlow answers the same Escape and closes the rest of the flow)...
    static readonly string[] closedByBack = { "sc_settings", "sc_credits", "sc_reallyReset",
        "pop_tutoBarrel", "pop_tutoCactus", "pop_tutoFlappy", "pop_tutoPollo", "pop_tutoPunchGlove", "pop_tutoWorm",
        "pop_chestNeedMoreKeys", "pop_pinataTimeUnlocked", "pop_pinataUpgraded", "pop_chestUnlockFirst", "pop_buyChest",
        "pop_missingRecipeBook", "sc_recipes", "sc_recipe1", "sc_recipe2", "pop_noAdavailable", "pop_buySuper",
        "pop_pinataUnavailable", "pop_pinataUnavailableTime", "sc_BuyWithMoney", "pop_rateMe", "sc_thanksRatingFlowEnd" };

    // ... and the page's own function for these. The unlock card has none: its button's handler (FPI.ClickParent)
    // reads the button, which the back key does not hand on.
    static readonly string[][] closedByBackWith = { new[] { "sc_pause", "ResumeGame" }, new[] { "pop_pushNotif", "NoPushNotif0" },
        new[] { "sc_timedPinatas", "NoPinata" }, new[] { "sc_rateGamePop", "HideRatingFlow" },
        new[] { "sc_feedbackGamePop", "HideRatingFlow" },
        new[] { "sc_newSale", "DecideNextDebriefScreen" }, new[] { "sc_recipesPiecePopUp", "DecideNextDebriefScreen" } };

    static void SettingsBackAndTexts()
    {
        // FPI.ChangeQuality writes the level into the button's text; its text before a first change was the
        // inspector's, here none.
        Build.Text("level", Btn("bt_quality", UIChild("sc_settings"), "ChangeQuality", 9, 3).gameObject);

        foreach (string page in closedByBack) BackKey(page, "HideMe");
        foreach (string[] page in closedByBackWith) BackKey(page[0], page[1]);
        ((GameObject)Resources.Load("sc_achievements")).AddComponent<UIReactionReturn>().function = "HideMe";

        // The flashes the code shows and never hides (WhiteFlash only at the session's end): their reaction hides the
        // page once the glow has faded.
        foreach (string flash in new[] { "RedFlash", "WhiteFlash", "WhiteFlash2" })
        {
            GameObject p = UIChild(flash);
            Build.Obj("rays", p, typeof(tk2dSprite));
            Build.Obj("glow", p, typeof(tk2dSprite));
            p.AddComponent<UIReactionGlowMeOnShow>().trigger = ReactionTrigger.Show;
        }

        // Every text that carries a term, the title's included, falls back to the dynamic font where the language
        // needs it.
        foreach (GameObject root in new[] { ui, (GameObject)Resources.Load("sc_titleScreen") })
            foreach (Localize text in root.GetComponentsInChildren<Localize>(true))
                text.gameObject.AddComponent<LocalizedTextMesh>();
    }

    static void BackKey(string page, string function)
    {
        UIChild(page).AddComponent<UIReactionReturn>().function = function;
    }

    static GameObject UIChild(string name)
    {
        return ui.transform.FindChild(name).gameObject;
    }
}

public static partial class Program
{
    // The app losing (false) or regaining (true) the focus: the player tells every script, OnApplicationFocus and
    // OnApplicationPause, in the order a phone does.
    static void Focus(bool focus)
    {
        GameObject[] all = Object.FindObjectsOfType<GameObject>();
        string[] order = focus ? new[] { "OnApplicationPause", "OnApplicationFocus" } : new[] { "OnApplicationFocus", "OnApplicationPause" };
        foreach (string message in order)
            foreach (GameObject go in all)
                go.SendMessage(message, message == "OnApplicationFocus" ? focus : !focus, SendMessageOptions.DontRequireReceiver);
    }
}
