// The money shop (real-money offers through Unity IAP), the flash sale of the debrief and the second chest's buy.
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;

public static partial class BootScene
{
    // The offers of each section of the money shop, as product and flash product ("" for none), each in its card's
    // slot: chosen here, as the inspector held them.
    static readonly string[][][] moneySections =
    {
        new[] { new[] { "t01_pinatas1", "" }, new[] { "t03_pinatas2", "t02_pinatas2_flash" }, new[] { "t05_pinatas3", "t04_pinatas3_flash" },
            new[] { "t07_pinatas4", "t05_pinatas4_flash" }, new[] { "t09_pinatas5", "t06_pinatas5_flash" } },
        new[] { new[] { "t08_noad", "t06_noad_flash" }, new[] { "t10_doublegolds", "t07_doublegolds_flash" },
            new[] { "t05_doublechest", "t02_doublechest_flash" } },
        new[] { new[] { "t12_superpinatas", "t08_superpinatas_flash" }, new[] { "t01_pinatas1_super", "" } },
    };

    // The shop opens the money shop (FPI.ShowBuyWithMoney), whose show hook gets the store's prices
    // (FPI.GetGameInventory). Its tabs show a section (OnShowShopBuySection makes it the current one) and its cards
    // (ProxyForMoneyShop) then mirror the section's offers (BuyWithMoneyButton) slot by slot; a tap on a card buys its
    // offer through the store (KongregateGameObject.BuySomething).
    static void MoneyShop()
    {
        // The store's catalogue: a price for each product the game configures (chosen here, as the store held them).
        foreach (string id in KongregateGameObject.iapConsumableIDs)
            StandInStore.Prices[Application.bundleIdentifier + "." + id] = id.EndsWith("_flash") ? "$0.99" : "$1.99";
        foreach (string id in KongregateGameObject.iapNonConsumableIDs)
            StandInStore.Prices[Application.bundleIdentifier + "." + id] = id.EndsWith("_flash") ? "$1.99" : "$3.99";

        // Its button's first child is the sale's badge (ShowOnlyIfFlash): up while a sale runs, down on NoMoreSale.
        UIButton toMoneyShop = Btn("bt_moneyShop", ui.transform.FindChild("sc_shop").gameObject, "ShowBuyWithMoney", 4, 12);
        Build.Obj("flashBadge", toMoneyShop.gameObject, typeof(tk2dSprite));
        toMoneyShop.gameObject.AddComponent<ShowOnlyIfFlash>();
        Hook(Page("sc_BuyWithMoney", null, p =>
        {
            for (int slot = 0; slot < 5; slot++)
            {
                GameObject card = MoneyCard("moneyCard" + slot, Build.Obj("slot" + slot, p), "", 10, 2 + slot);
                card.GetComponent<ProxyForMoneyShop>().shopSlot = slot;
                // The price block (the card moves it out of itself, to the page): the price and its currency in a
                // centred row, the flash price and the shade over a price too high.
                GameObject price = Build.Obj("price", card);
                GameObject row = Build.Obj("row", price, typeof(CenterMe));
                Build.Text("price", row);
                Build.Obj("item", row, typeof(tk2dSprite));
                Build.Obj("priceDynamic", row, typeof(TextMesh));
                GameObject flash = Build.Obj("myFlash", price);
                Build.Text("flashPrice", flash);
                Build.Obj("flashPriceDynamic", flash, typeof(TextMesh));
                Build.Obj("cantbuyShade", price, typeof(MeshRenderer));
                Build.Obj("buyable", card);
                Build.Obj("boughtClip", card);
            }
            for (int s = 0; s < moneySections.Length; s++)
            {
                string[][] offers = moneySections[s];
                Hook(PageIn<UIPage>("sc_BuyWithMoneySection" + (s + 1), p, "moneySections", section =>
                {
                    for (int slot = 0; slot < offers.Length; slot++)
                    {
                        GameObject go = Build.Obj(offers[slot][0], section, typeof(tk2dSprite));
                        go.layer = LayerMask.NameToLayer("UI");
                        go.GetComponent<tk2dSprite>().SetSprite("ui_card_" + offers[slot][0]);
                        Build.Obj("graph", go, typeof(tk2dSprite)).GetComponent<tk2dSprite>().SetSprite("ui_icon_" + offers[slot][0]);
                        // The offer's texts, for the card to copy: its title's term is its product (the inspector
                        // held the terms; chosen here).
                        Build.Text("title", go).gameObject.AddComponent<Localize>().Term = offers[slot][0];
                        Build.Text("description", go);
                        BuyWithMoneyButton b = go.AddComponent<BuyWithMoneyButton>();
                        b.myBuy = offers[slot][0];
                        b.myBuyFlash = offers[slot][1];
                        b.shopSlot = slot;
                        // The super pinatas' offers (ShowOnlyIfSuperPinatas): their buy until they are owned (KongStats.sp),
                        // their pack once they are.
                        if (offers[slot][0].Contains("super"))
                            go.AddComponent<ShowOnlyIfSuperPinatas>().isPositive = offers[slot][0].EndsWith("_super");
                    }
                }), "OnShowShopBuySection", "");
                // A tab whose section holds the offer on sale shows its flash and selects itself (its UIButton.Select
                // answers CheckMeIfIHaveFlashSale's SendMessage), showing that section.
                UIButton tab = Btn("bt_moneySection" + (s + 1), p, "ShowMoneySection" + (s + 1), 11, 2 + s);
                Build.Obj("myFlash", tab.gameObject, typeof(tk2dSprite));
                Build.Field(tab.gameObject.AddComponent<CheckMeIfIHaveFlashSale>(), "pageToCheck",
                    p.transform.FindChild("sc_BuyWithMoneySection" + (s + 1)).GetComponent<UIPage>());
            }
            Btn("bt_closeMoneyShop", p, "HideMe", 11, 5);
        }, typeof(UIControl)), "GetGameInventory", "");

        // The debrief's flash sale (Debrief.ShowSale): its card mirrors the offer on sale (updateFlash) and buys it
        // at its flash price (FPI.BuyInFlashSale); a buy hides the page (FPI.OnPurchase), its close goes on.
        Page("sc_newSale", "debrief", p =>
        {
            GameObject card = MoneyCard("saleCard", Build.Obj("cardHolder", p), "BuyInFlashSale", 10, 7);
            ProxyForMoneyShop proxy = card.GetComponent<ProxyForMoneyShop>();
            proxy.isFlash = true;
            proxy.shopSlot = -1;
            p.AddComponent<GAF2PartsPopup>().myCard = card.transform.parent.gameObject;
            Item("flashSaleOriginalPrice", p, typeof(tk2dTextMesh));
            Item("flashSaleRebatePrice", p, typeof(tk2dTextMesh));
            Item("flashSaleOriginalPriceDynamic", p, typeof(TextMesh));
            Item("flashSaleRebatePriceDynamic", p, typeof(TextMesh));
            Btn("bt_closeSale", p, "DecideNextDebriefScreen", 11, 6);
        });
    }

    // A card of the money shop or the sale (a ProxyForMoneyShop button), with its picture and texts. Its holder sits
    // in the cell and the card at the holder's centre: a flip (FPI.CardFlip2) turns the holder.
    static GameObject MoneyCard(string name, GameObject holder, string function, int col, int row)
    {
        GameObject card = Btn<ProxyForMoneyShop>(name, holder, function, col, row).gameObject;
        holder.transform.localPosition = card.transform.localPosition;
        card.transform.localPosition = Vector3.zero;
        card.AddComponent<tk2dSprite>();
        Build.Obj("graph", card, typeof(tk2dSprite));
        Build.Text("title", card);
        Build.Text("description", card);
        return card;
    }

    // The chest page offers the second chest (FPI.GetSecondChestFromChestPage) at its price (ShowChestPrice), and its
    // popup buys it. Once it is owned (KongStats.bc), ShowIfChest shows the second chest and its gauge in the button's
    // place; the second chest (a ChestMaster with isSecondary) shows the chest of the first's level, x 500 (chosen).
    static void SecondChest()
    {
        GameObject chest = ui.transform.FindChild("sc_chest").gameObject;
        GameObject get = Btn("bt_getSecondChest", chest, "GetSecondChestFromChestPage", 8, 10).gameObject;
        get.AddComponent<tk2dTextMesh>();
        get.AddComponent<ShowChestPrice>();
        GameObject second = Build.Obj("secondChest", chest);
        second.transform.localPosition = new Vector3(500f, 0f, 0f);
        ChestMaster master = second.AddComponent<ChestMaster>();
        master.isSecondary = true;
        master.center = chest.transform.FindChild("chests/center");
        master.allChests = chest.transform.FindChild("chests").GetComponent<ChestMaster>().allChests;
        second.AddComponent<ShowIfChest>().myGauge = Build.Obj("secondChestGauge", chest, typeof(tk2dSlicedSprite)).transform;
        Page("pop_buyChest", null, p =>
        {
            Item("textForChestBuy", p, typeof(tk2dTextMesh));
            Btn("bt_buySecondChest", p, "BuySecondChest", 8, 11);
        }, typeof(UIControl));
    }
}
