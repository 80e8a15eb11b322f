/*
 * When selected, hands its shop item to the shared shop item extension for display.
 */
using UnityEngine;

public class ShopItemPartButtonScript : ShopItemPart {
	
	public void Select(){
		FPI.shopItemExtension.showItem(item);
	}
}
