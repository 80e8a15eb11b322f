using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

/// <summary>
/// A real-money offer of the money shop. Buttons are found by sale id (their myBuy product) in
/// buyWithMoneyItems; during a flash sale of this offer it is bought as myBuyFlash, its discounted
/// product. The cards of the shop (ProxyForMoneyShop) mirror it by shopSlot and forward taps to it.
/// </summary>
public class BuyWithMoneyButton : UIButton
{
    public static Dictionary<string, BuyWithMoneyButton> buyWithMoneyItems = new Dictionary<string, BuyWithMoneyButton>();

    public string myBuy;
    public string myBuyFlash;
    public int shopSlot;
    [System.NonSerialized]
    public ProxyForMoneyShop myProxy;

    /// <summary>
    /// Owned already: the permanent offers, by the store flags kept in KongStats. Pinata packs can
    /// always be bought again.
    /// </summary>
    public bool bought
    {
        get
        {
            KongStats stats = SaveObject.Get<KongStats>();
            switch (myBuy)
            {
                case "t05_doublechest":
                    return stats.bc;
                case "t10_doublegolds":
                    return stats.bg;
                case "t08_noad":
                    return stats.na;
                case "t06_superpinatas":
                case "t12_superpinatas":
                    return stats.sp;
            }
            return false;
        }
    }

    /// <summary>
    /// This offer is the current sale, so it sells at its flash price.
    /// </summary>
    public bool isInFlash
    {
        get { return SaveObject.Get<Progress>().currentSale == myBuy; }
    }

    protected override void Awake2()
    {
        base.Awake2();
        buyWithMoneyItems[myBuy] = this;
    }

    protected override void OnDestroy()
    {
        BuyWithMoneyButton registered;
        if (buyWithMoneyItems.TryGetValue(myBuy, out registered) && registered == this)
        {
            buyWithMoneyItems.Remove(myBuy);
        }
        base.OnDestroy();
    }

    protected override void CleanSelect(bool instant)
    {
        KongregateGameObject.instance.SetStoreAnalytics("shop", myBuy.Contains("_pinatas") ? "pinata pack" : "permanent premium");
        KongregateGameObject.instance.BuySomething(isInFlash ? myBuyFlash : myBuy);
        base.CleanSelect(instant);
    }

    /// <summary>
    /// Puts the texts' terms in the current language, for a card about to copy them from a page that
    /// may not have been shown yet.
    /// </summary>
    public void UpdateTexts()
    {
        Localize[] texts = GetComponentsInChildren<Localize>(true);
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].SetTerm(texts[i].Term);
        }
    }

    /// <summary>
    /// Called once this button has been hidden or shown again: the cards, which mirror only active
    /// buttons, are rebound so the one showing it lets it go, or one takes it back.
    /// </summary>
    public void SetDisappear(bool disappear)
    {
        if (!disappear || myProxy != null)
        {
            Master.caller.Call("changedBuyWithMoneySectionImmediate");
        }
    }
}
