/*
 * Shows the item's current description. It passes the description as a localization term when a
 * Localize component is present, and writes it as raw text when there is none or SetTerm returns
 * false.
 */
using UnityEngine;

public class ShopItemPartDescription : ShopItemPart {
	
	tk2dTextMesh text;
	I2.Loc.Localize loco;
	
	public override void Initialize (ShopItem shopItem) {
		text = (tk2dTextMesh)GetComponent("tk2dTextMesh");
		loco = GetComponent<I2.Loc.Localize>();
		base.Initialize(shopItem);
	}
	
	public override void UpdateMe () {
		if (loco) {
			if (!loco.SetTerm(item.curDescription, null)) {
				text.text = item.curDescription;
			}
		}
		else {
			text.text = item.curDescription;
		}
	}
}
