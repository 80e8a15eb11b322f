using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The timed discount on one real-money offer. Progress.currentSale holds the sale id (the offer's
/// myBuy) from the moment a sale is decided; wasInSale is set when the debrief announces it, which
/// starts its Times.saleFinish countdown (RealTimeClock).
/// </summary>
public static class FlashSale
{
    /// <summary>
    /// Picks the next sale; the next debrief announces it.
    /// </summary>
    public static void DecideForADiscount()
    {
        UI.PreloadPage("sc_BuyWithMoney");
        SaveObject.Get<Progress>().currentSale = PickSale();
        SaveObject.Get<Progress>().wasInSale = false;
    }

    /// <summary>
    /// Replaces a current sale that no offer of the shop holds, or that is owned already; null when no
    /// offer is left to put on sale.
    /// </summary>
    public static void checkSale()
    {
        Progress progress = SaveObject.Get<Progress>();
        BuyWithMoneyButton item;
        if (!BuyWithMoneyButton.buyWithMoneyItems.TryGetValue(progress.currentSale, out item) || item.bought)
        {
            progress.currentSale = PickSale();
        }
    }

    /// <summary>
    /// The sale's time is up while playing: what shows it is told, then it ends.
    /// </summary>
    public static void FinishSale()
    {
        Master.caller.Call("NoMoreSale");
        FinishSaleForReal();
    }

    public static void FinishSaleForReal()
    {
        SaveObject.Get<Progress>().currentSale = null;
        SaveObject.Get<Progress>().wasInSale = false;
    }

    /// <summary>
    /// A random offer of the shop that has a flash price and is not owned.
    /// </summary>
    static string PickSale()
    {
        List<string> sales = new List<string>();
        foreach (KeyValuePair<string, BuyWithMoneyButton> pair in BuyWithMoneyButton.buyWithMoneyItems)
        {
            if (!string.IsNullOrEmpty(pair.Value.myBuyFlash) && !pair.Value.bought)
            {
                sales.Add(pair.Key);
            }
        }
        if (sales.Count == 0)
        {
            return null;
        }
        return sales[Random.Range(0, sales.Count)];
    }
}
