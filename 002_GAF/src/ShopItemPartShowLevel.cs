/*
 * Shows the item's level number, or "MAX" once the item reports it is at max level.
 */
using UnityEngine;

public class ShopItemPartShowLevel : ShopItemPart {
	
	tk2dTextMesh text;
	
	public override void Initialize (ShopItem shopItem) {
		base.Initialize(shopItem);
		text = (tk2dTextMesh)GetComponent("tk2dTextMesh");
	}
	
	public override void UpdateMe () {
		if (!item.isMaxLevel) {
			text.text = item.level.ToString();
		}
		else {
			text.text = "MAX";
		}
	}
}
