/*
 * Shows the item's discount as a whole percentage, or empty text when the discount is zero.
 */
using UnityEngine;

public class ShopItemPartDiscount : ShopItemPart {
	
	tk2dTextMesh text;
	
	public override void Initialize (ShopItem shopItem) {
		text = (tk2dTextMesh)GetComponent("tk2dTextMesh");
		base.Initialize(shopItem);
	}
	
	public override void UpdateMe () {
		base.UpdateMe();
		float discount = item.discount;
		if (discount == 0) {
			text.text = string.Empty;
		}
		else {
			// The fraction is scaled to a percent and rounded, e.g. 0.25 gives "25%".
			text.text = Mathf.RoundToInt(item.discount*100).ToString()+"%";
		}
	}
}
