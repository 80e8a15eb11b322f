// The reward card a collected mission opens (FPI.OpenCard instantiates ui/bonusTicket; Loto.ShowPrizeModular
// fills it): a PinataCard, tapped to flip, with the three faces it can show (a discount, a consumable, cash).
using I2.Loc;
using UnityEngine;

public static partial class Prefabs
{
    static void BonusTicket()
    {
        Build.Prefab("ui/bonusTicket", go =>
        {
            go.layer = LayerMask.NameToLayer("UI");
            // The card's size is chosen here (its sprite held it): cards lie 450 apart (FPI.OpenCard).
            go.AddComponent<BoxCollider2D>().size = new Vector2(400f, 560f);
            GameObject core = Build.Obj("core", go);
            GameObject back = Build.Obj("back", core);
            Build.Obj("rays", back, typeof(tk2dSprite));
            Build.Obj("glow", back, typeof(tk2dSprite));
            GameObject bg = Build.Obj("cardBG", core, typeof(tk2dSprite));
            // The percent of a discount, shown once the card is flipped.
            tk2dTextMesh percent = Build.Text("discountText", Build.Obj("discount", core));

            GameObject discountCore = Face("discountCore", core, false);
            Build.Obj("frontBG", discountCore, typeof(tk2dSprite));
            Build.Text("rebatePrice", Build.Obj("rebateParent", Build.Obj("Rebates", discountCore), typeof(CenterMe)));
            GameObject consumableCore = Face("consumableCore", core, true);
            GameObject cashCore = Build.Obj("cashCore", core);
            Build.Obj("item", cashCore, typeof(tk2dSprite));
            Build.Text("discountText", Build.Obj("discountSpr", cashCore, typeof(CenterMe)));

            PinataCard card = go.AddComponent<PinataCard>();
            card.function = "";
            card.isMissionReward = true;
            card.cardBG = bg.GetComponent<tk2dSprite>();
            card.discountText = percent;
            card.discountCore = discountCore;
            card.consumableCore = consumableCore;
            card.cashCore = cashCore;
            // The title colours of the shop sections (main, enemies, opponents, consumables): chosen here.
            card.colors = new[] { Color.white, Color.white, Color.white, Color.white };
        });
    }

    // A face with the item's title (and description), localised, and its picture.
    static GameObject Face(string name, GameObject core, bool description)
    {
        GameObject face = Build.Obj(name, core);
        Build.Obj("title", face, typeof(tk2dTextMesh), typeof(Localize));
        if (description) Build.Obj("description", face, typeof(tk2dTextMesh), typeof(Localize));
        Build.Obj("item", face, typeof(tk2dSprite));
        return face;
    }
}
