/*
 * Shop UI button that, once the base selection succeeds, asks its ShopItemPartButtonScript to show
 * the item; highlighting selects it only when the call is instant or controllers are in use.
 */
using UnityEngine;

public class ShopItemPartButton : UIButton {
	internal ShopItem item;
	
	public override bool Select (bool instant = false) {
		SF = null;
		if (base.Select(instant)) {
			ShopItemPartButtonScript sips = (ShopItemPartButtonScript)GetComponent("ShopItemPartButtonScript");
			sips.Select();
		}
		// Returns true even when the base selection fails.
		return true;
	}
	
	internal void OnHighlight (bool instant= false) {
		if (instant || UI.usesControllers) {
			Select(instant);
		}
	}
}
