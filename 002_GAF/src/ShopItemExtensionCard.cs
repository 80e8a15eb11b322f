/*
 * Large detail card for the shop item being shown. UpdateMe does nothing if the item is unchanged,
 * otherwise it asks FPI for a flip. FlipTransition then applies a colour theme chosen from the
 * item's parent name, the icon and the title.
 */
using UnityEngine;

public class ShopItemExtensionCard : ShopItemPart {
	tk2dSprite card;
	tk2dSprite graph;
	tk2dTextMesh text;
	I2.Loc.Localize loco;
	ShopItem lastItem;
	public Color[] colors;
	
	Renderer locked;
	
	// Use this for initialization
	void Awake () {
		card = GetComponent<tk2dSprite>();
		graph = transform.FindChild("actual").GetComponent<tk2dSprite>();
		text = GetComponentInChildren<tk2dTextMesh>();
		loco = GetComponentInChildren<I2.Loc.Localize>();
		locked = graph.transform.FindChild("lock").GetComponent<Renderer>();
	}
	
	
	public override void UpdateMe() {
		if (item == lastItem) return;
		FPI.inst.CardFlip2(this, true);
		lastItem=item;
	}
	
	void FlipTransition() {
		// The parent name picks the card sprite and a colors index: blue 0, pink 1, orange 2,
		// green 3. So colors needs at least four entries. Unknown names keep the previous sprite
		// and colour.
		string parentName = item.transform.parent.name;
		if (parentName == "mainShop") {
			card.SetSprite("ui_card_large_full_blue");
			text.color=colors[0];
		} else if (parentName == "opponentShop") {
			card.SetSprite("ui_card_large_full_orange");
			text.color=colors[2];
		} else if (parentName == "enemyShop") {
			card.SetSprite("ui_card_large_full_pink");
			text.color=colors[1];
		} else if (parentName == "consumableShop") {
			card.SetSprite("ui_card_large_full_green");
			text.color=colors[3];
		}
		UpdateGraphic();
		if (loco) { 
			// When the localization term cannot be set, the raw title is shown instead.
			if (!loco.SetTerm(item.curTitle)) {
				text.text = item.curTitle;
			}
		} else {
			text.text = item.curTitle;
		}
	}
	/// <summary>
	/// Example: "a_b_c_locked" is cut at "_locked" to "a_b_c", then reduced to the text from its
	/// second-last underscore, "_b_c". That gives the sprite "ui_icon_large_b_c_locked". The
	/// definition needs at least two underscores before any "_locked".
	/// </summary>
	void UpdateGraphic() {
		string spriteDef = item.spriteDefinition;
		bool isLocked = spriteDef.Contains("locked");
		if (isLocked) {
			spriteDef=spriteDef.Remove(spriteDef.IndexOf("_locked"));
			locked.enabled=true;
		} else {
			locked.enabled=false;
		}
		int index = spriteDef.LastIndexOf('_');
		index = spriteDef.LastIndexOf('_', index-1);
		spriteDef = spriteDef.Substring(index);
		graph.SetSprite("ui_icon_large"+spriteDef+(isLocked?"_locked":string.Empty));
	}
}
