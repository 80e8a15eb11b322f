/*
 * On enable, writes the double-chest price: the flash product's price while that item is the
 * current sale, otherwise the regular product's price. It writes "??" when the prices lack the
 * "t05_doublechest" key.
 */
using UnityEngine;

public class ShowChestPrice : MonoBehaviour {
	void OnEnable () {
		if (KongregateGameObject.instance.prices.ContainsKey("t05_doublechest")) {
			if (SaveObject.Get<Progress>().currentSale=="t05_doublechest") {
				
				GetComponent<tk2dTextMesh>().text = KongregateGameObject.instance.prices[BuyWithMoneyButton.buyWithMoneyItems["t05_doublechest"].myBuyFlash].ToString(); 
			} else {
				GetComponent<tk2dTextMesh>().text = KongregateGameObject.instance.prices[BuyWithMoneyButton.buyWithMoneyItems["t05_doublechest"].myBuy].ToString();
			}
		} else {
			GetComponent<tk2dTextMesh>().text = "??";
		}
	}
}
