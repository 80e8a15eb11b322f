// The shop's sections, built inside sc_shop so they wake before it hides and hide with it: a card for each
// upgrade, special gummy and opponent that Progress holds a level of, the detail card that shows the chosen one and
// whose buy button buys it, the shop's badges, the key a purchase earns (FPI.SpawnKey) and the first-opponent
// tutorial's pointer.
using System;
using I2.Loc;
using UnityEngine;

public static partial class BootScene
{
    // Each card: "stat costLookup [availableVariable]". stat names the Progress level, costLookup the ShopStats price
    // table (chosen here, as the inspector held it: one price per level above 0 of the stat's table in
    // CharacterStats, GummyStats or SpawnStats), availableVariable the Progress flag a debrief's unlock card sets.
    static readonly string[] upgrades = { "launchPower pricesElasticCables", "maxStomp pricesRocketSlam", "oil pricesMCTier2",
        "pickpocket pricesMCTier3", "strength pricesMCTier2Minus1 isStrengthUnlocked", "speedometer pricesSpeedometer",
        "bodybuilding pricesMCTier4 isBodyBuildingUnlocked", "cakecarver pricesCakeCarver isCakeCarverUnlocked",
        "extractor pricesMCTier5", "copControl pricesMCTier3Minus1 isCopControlUnlocked", "luck pricesMCTier4Minus1 isLuckUnlocked" };

    // The cactus is the hot pepper (MainCharStateInfiniteStomp), the honey pot the sticky ball (SpawnStats).
    static readonly string[] gummies = { "pogo punch", "barrel barrel isBarrelUnlocked", "flappy flappy isFlappyUnlocked",
        "drill drill isDrillUnlocked", "hotPepper boot isCactusUnlocked", "stickyBall honey isLuckyGummyUnlocked",
        "explosives explosives", "cashFilled cash", "balloon jetpack", "corruptedCop cops isCorruptedCopsUnlocked" };

    static void ShopSections(GameObject shop)
    {
        Badge(Btn("tabEnemies", shop, "ShowShopEnemies", 4, 1).gameObject, "enemyShop");
        // Where the key a purchase earns flies to (KeyForChest).
        Item("keySymb", shop);
        Build.Prefab("KeyForChest", null, typeof(Puppet), typeof(KeyForChest));
        // The first-opponent tutorial's pointer (Debrief.OnShowDebrief), pooled once opponent2 is bought.
        Build.Prefab("pointer", null, typeof(Puppet));

        Section("mainShop", shop, s =>
        {
            Card("bt_cardBounciness", s, "bounciness pricesMCTier1", 4, 6);
            for (int i = 0; i < upgrades.Length; i++) Card(CardName(upgrades[i]), s, upgrades[i], i, 2);
        });
        Section("consumableShop", shop, Consumables);
        Section("enemyShop", shop, s =>
        {
            for (int i = 0; i < gummies.Length; i++) Card(CardName(gummies[i]), s, gummies[i], i, 4);
        });
        // Opponent n is CharacterStats.opponents[n - 1]; its card has the table named after it. The tutorial points at
        // the second slot and lets only opponent2's card answer (FPI.ShowTabOpponents).
        Section("opponentShop", shop, s =>
        {
            // The card is in the section itself: a ShopItem answers its section's echoes under its parent's name.
            Build.Obj("inside", Build.Obj("Slot2", s));
            Card("OpponentUnknown1", s, "opponent2 opponent2 opponentsAvailable", 0, 5).opponentNum = 1;
            for (int n = 3; n <= 5; n++)
                Card("bt_cardOpponent" + n, s, "opponent" + n + " opponent" + n + " opponents" + n + "Available", n - 2, 5).opponentNum = n - 1;
        });
        DetailCard(shop);
    }

    static void Section(string name, GameObject shop, Action<GameObject> fill)
    {
        Hook(PageIn<UIPage>(name, shop, "shopSections", fill), "OnShowShopSection", "");
    }

    static string CardName(string card)
    {
        return "bt_card" + char.ToUpper(card[0]) + card.Substring(1, card.IndexOf(' ') - 1);
    }

    // A card is its ShopItem's own button (ShopItem.myButton, dimmed while locked); its part button shows the item in
    // the detail card. Its title and description terms (the inspector held them) are "<stat> title" and "<stat> desc",
    // and one term for any locked item, chosen here.
    static ShopItem Card(string name, GameObject parent, string card, int col, int row)
    {
        string[] c = card.Split(' ');
        GameObject go = ShopButton<ShopItemPartButton, ShopItemPartButtonScript>(name, parent, col, row);
        go.AddComponent<tk2dSprite>();
        Build.Obj("graph", go, typeof(tk2dSprite)).GetComponent<tk2dSprite>().SetSprite("ui_card_" + c[0]);
        Build.Obj("buyable", go);
        ShopItem item = go.AddComponent<ShopItem>();
        item.stat = c[0];
        item.costLookup = c[1];
        item.availableVariable = c.Length > 2 ? c[2] : "";
        Build.Field(item, "title", new[] { c[0] + " title" });
        Build.Field(item, "description", new[] { c[0] + " desc" });
        Build.Field(item, "unavailableDescription", "shop locked desc");
        return item;
    }

    // The detail card (FPI.shopItemExtension): its parts show the chosen item. The buy button holds the large card
    // (ShopItemExtensionCard), whose collider is the button's: it is off until the code flips the large card to the
    // first chosen item (FPI.CardFlip2 turns it on as the card lands), so the button can't be tapped before.
    static void DetailCard(GameObject shop)
    {
        GameObject extension = Build.Obj("itemExtension", shop);
        GameObject buy = Build.Obj("buyButton", extension);
        buy.layer = LayerMask.NameToLayer("UI");
        buy.transform.localPosition = new Vector3(-880f + 160f * 5, 480f - 80f * 6, 0f);
        buy.AddComponent<ShopItemBuyButton>().function = "";
        buy.AddComponent<ShopItemBuyButtonScript>().shader = Build.Obj("shader", buy, typeof(MeshRenderer)).GetComponent<Renderer>();
        GameObject card = Build.Obj("card", buy, typeof(tk2dSprite));
        BoxCollider2D collider = card.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(150f, 70f);
        collider.enabled = false;
        Build.Obj("lock", Build.Obj("actual", card, typeof(tk2dSprite)), typeof(MeshRenderer));
        Build.Text("title", card).gameObject.AddComponent<Localize>();
        // The title's colour in each section (looks): the four the code indexes.
        card.AddComponent<ShopItemExtensionCard>().colors = new Color[4];
        DetailParts(extension);
        extension.AddComponent<ShopItemExtension>();
    }

    // The detail card's other parts (positions chosen): the price (fullPrice: before a discount) and, only while a
    // discount is held, the group that ShopItemPartPrice moves off the view otherwise (its price's grandparent): the
    // price to pay, the total discount and a ticket per discount (DiscountZone, spread over discountSpan's x). Then
    // the level, the description and the level marks (ShowLevels: one ShowLevelsPart per level up to 9, the most
    // any price table has, laid out up to right's x).
    static void DetailParts(GameObject extension)
    {
        DetailText<ShopItemPartPrice>("price", Build.Obj("priceTag", extension), 300f, 200f).fullPrice = true;
        GameObject discounted = Build.Obj("discounted", extension);
        DetailText<ShopItemPartPrice>("discountedPrice", Build.Obj("priceTag", discounted), 300f, 150f);
        DetailText<ShopItemPartDiscount>("discount", discounted, 500f, 150f);
        GameObject tickets = Build.Obj("tickets", discounted, typeof(DiscountZone));
        tickets.transform.localPosition = new Vector3(300f, 100f, 0f);
        Build.Obj("discountSpan", tickets).transform.localPosition = new Vector3(300f, 0f, 0f);
        Build.Prefab("ui/discountTicket", p => Build.Text("ticket", p));
        DetailText<ShopItemPartShowLevel>("level", extension, 300f, 50f);
        DetailText<ShopItemPartDescription>("description", extension, 300f, 0f).gameObject.AddComponent<Localize>();
        GameObject levels = Build.Obj("levels", extension);
        levels.transform.localPosition = new Vector3(300f, -100f, 0f);
        Build.Obj("right", levels).transform.localPosition = new Vector3(540f, 0f, 0f);
        GameObject[] marks = new GameObject[9];
        for (int i = 0; i < marks.Length; i++)
        {
            marks[i] = Build.Text("mark", levels).gameObject;
            Build.Obj("delimiter", marks[i]);
            Build.Text("got", Build.Obj("gotTag", marks[i]));
            marks[i].AddComponent<ShowLevelsPart>();
        }
        levels.AddComponent<ShowLevels>().allLevels = marks;
    }

    static T DetailText<T>(string name, GameObject parent, float x, float y) where T : ShopItemPart
    {
        tk2dTextMesh text = Build.Text(name, parent);
        text.transform.localPosition = new Vector3(x, y, 0f);
        return text.gameObject.AddComponent<T>();
    }

    // A shop badge (ShopNotification): its child "visual" shows while something can be bought, in the section named
    // after "checkCanBeBought" (each ShopItem answers under its parent's name). The consumables' tab has none: a
    // consumable never answers (ShopItem.canBeBoughtCallback).
    static void Badge(GameObject on, string section)
    {
        GameObject badge = Build.Obj("badge", on);
        Build.Obj("visual", badge, typeof(tk2dSprite));
        badge.AddComponent<ShopNotification>().toEcho = "checkCanBeBought" + section;
    }
}
