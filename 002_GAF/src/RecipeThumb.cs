/*
 * Shows a recipe thumbnail as locked, with the piece count it needs, or as unlocked, with an open
 * button, based on the saved unlocked list. UnlockMe spends saved recipe pieces and broadcasts
 * UpdateRecipesUnlocked so every thumb refreshes.
 */
using UnityEngine;

public class RecipeThumb : MonoBehaviour {
    public string myRecipe;
    public int numPiecesNeeded;
    GameObject btWatch;
    tk2dTextMesh numToUnlock;
    GameObject btUnlock;
    void Awake() {
        // Awake only subscribes; the buttons get their state when the broadcast arrives.
        Master.caller.Listen("UpdateRecipesUnlocked", OnUpdate);
        btUnlock = transform.FindChild("bt_unlock").gameObject;
        btWatch = transform.FindChild("bt_open").gameObject;
        numToUnlock = btUnlock.GetComponentInChildren<tk2dTextMesh>();
    }

    void OnUpdate() {
        if (SaveObject.Get<Progress>().unlockedRecipes.Contains(myRecipe)) {
            Unlocked();
        } else {
            Locked();
        }
    }

    void Unlocked() {
        btUnlock.SetActive(false);
        btWatch.SetActive(true);
    }

    void Locked() {
        btUnlock.SetActive(true);
        btWatch.SetActive(false);
        numToUnlock.text = numPiecesNeeded.ToString();
    }

    internal void UnlockMe() {
        // Needs at least numPiecesNeeded pieces: with 5 pieces and 3 needed, 2 remain; with 2
        // pieces nothing changes.
        if ((int)SaveObject.Get<Progress>().recipePieces >= numPiecesNeeded) {
            SaveObject.Get<Progress>().unlockedRecipes.Add(myRecipe);
            SaveObject.Get<Progress>().recipePieces -= numPiecesNeeded;
            MissionMaster2.Increment("recipeUnlocked", 1f);
            Master.caller.Call("UpdateRecipesUnlocked");
            FPI.inst.UpdateRecipeNumber();
        }
    }
}
