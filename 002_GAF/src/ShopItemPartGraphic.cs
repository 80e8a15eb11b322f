/*
 * Picks the large icon sprite for the item from the last two underscore-separated parts of its
 * sprite name.
 */
using UnityEngine;

public class ShopItemPartGraphic : ShopItemPart {
	
	tk2dSprite spr;
	
	public override void Initialize (ShopItem shopItem) {
		base.Initialize(shopItem);
		spr = (tk2dSprite)GetComponent("tk2dSprite");
	}
	
	public override void UpdateMe () {
		string s = item.spriteDefinition;
		int i = s.LastIndexOf('_');
		i = s.LastIndexOf('_',i-1);
		// For example, "shop_item_sword_3" keeps "_sword_3", so the sprite becomes
		// "ui_icon_large_sword_3".
		s = s.Substring(i);
		spr.SetSprite("ui_icon_large"+s);
	}
}
