// The portal's button, the rift's recipe piece and the recipe book in the first scene. The portal itself is
// in the Gameplay scene (PortalAndRift.cs).
using UnityEngine;

public static partial class BootScene
{
    // The recipes and the pieces each takes (RecipeThumb's inspector values, chosen here).
    static readonly string[] recipes = { "recipe1", "recipe2" };
    static readonly int[] piecesNeeded = { 3, 6 };

    static void PortalAndRecipes()
    {
        // In the ring, before the launch: opens or closes the portal (FPI.TogglePortal, which needs the session). The
        // rift comes after the story, so its holder shows it only once the story is finished (Progress.reachedBag, read
        // each time the ring shows).
        GameObject portal = Build.Obj("portalButton", ui.transform.FindChild("battleHud").gameObject);
        Btn("bt_portal", portal, "TogglePortal", 3, 0);
        portal.AddComponent<HideIfNotYetUnlocked>().availableVariable = "reachedBag";

        // The debrief's screen for the piece a rift gives (Debrief.DecideNextDebriefScreen); its button goes on.
        Page("sc_recipesPiecePopUp", "debrief", p => Btn("bt_closeRecipePiece", p, "DecideNextDebriefScreen", 9, 1));

        // The shop's way to the recipes: the book once the bag is reached (FPI.UpdateRecipeButton shows one of the
        // two sections), or the note that it is missing.
        GameObject shop = ui.transform.FindChild("sc_shop").gameObject;
        Btn("bt_recipes", shop.transform.FindChild("recipeSection").gameObject, "ShowRecipes", 7, 12);
        Btn("bt_recipesLocked", shop.transform.FindChild("recipeSectionLocked").gameObject, "ShowRecipesLocked", 8, 12);
        Page("pop_missingRecipeBook", null, p => Btn("bt_closeMissingRecipeBook", p, "HideMe", 9, 1), typeof(UIControl));

        // The book: a thumb per recipe, whose unlock button (showing the pieces it takes) spends the pieces and
        // whose open button shows the recipe's page, sc_<recipe>.
        GameObject book = ui.transform.FindChild("sc_recipes").gameObject;
        Btn("bt_closeRecipes", book, "HideMe", 6, 1);
        for (int i = 0; i < recipes.Length; i++)
        {
            GameObject thumb = Build.Obj(recipes[i], book);
            Build.Text("numPieces", Btn("bt_unlock", thumb, "unlockRecipe", 5 + 2 * i, 0).gameObject);
            Btn("bt_open", thumb, "openRecipe", 6 + 2 * i, 0);
            RecipeThumb t = thumb.AddComponent<RecipeThumb>();
            t.myRecipe = recipes[i];
            t.numPiecesNeeded = piecesNeeded[i];
            Page("sc_" + recipes[i], null, p => Btn("bt_close_" + recipes[i], p, "HideMe", 7 + i, 1), typeof(UIControl));
        }
    }
}
