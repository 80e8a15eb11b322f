/*
 * Shows the item's current title. It passes the title as a localization term when a Localize
 * component exists, and writes it as raw text otherwise or when SetTerm returns false.
 */
using UnityEngine;

public class ShopItemPartTitle : ShopItemPart {
	
	tk2dTextMesh text;
	I2.Loc.Localize loco;
	
	public override void Initialize (ShopItem shopItem) {
		text = (tk2dTextMesh)GetComponent("tk2dTextMesh");
		loco = GetComponent<I2.Loc.Localize>();
		base.Initialize(shopItem);
	}
	
	public override void UpdateMe () {
		if (loco) {
			if (!loco.SetTerm(item.curTitle, null)) {
				text.text = item.curTitle;
			}
		}
		else {
			text.text = item.curTitle;
		}
		// Writes wordWrapHeight up and back down, so it ends at its original value.
		text.wordWrapHeight++;
		text.wordWrapHeight--;
	}
}
