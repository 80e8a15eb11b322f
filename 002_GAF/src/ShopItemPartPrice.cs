/*
 * Writes "locked", "max level" or a spaced price into the text, using the full price or the needed
 * money depending on the fullPrice flag. The needed-money variant also moves its grandparent out
 * of view whenever both prices are equal, and puts it back at its starting position when they
 * differ.
 */
using UnityEngine;

public class ShopItemPartPrice : ShopItemPart {
	tk2dTextMesh text;
	
	public bool fullPrice = false;
	
	Vector3 initPos;
	
	void Awake () {
		// Records the grandparent's starting position so it can be restored after being moved
		// away.
		initPos = transform.parent.parent.localPosition;
		text = (tk2dTextMesh)GetComponent("tk2dTextMesh");
	}
	
	public override void Initialize (ShopItem shopItem) {
		base.Initialize(shopItem);
	}
	
	public override void UpdateMe () {
		// max level can't be bought anymore
		if (!item.isAvailable) {
			text.text = "locked";
		}
		else if (item.isMaxLevel) {
			text.text = "max level";
		}
		else {
			text.text = UI.spacify(fullPrice ? item.fullPrice : item.neededMoney);
		}
		// hide if full price is not relevant
		if (!fullPrice) {
			if (item.fullPrice == item.neededMoney) {
				// A y of -10000 moves the group out of sight while keeping its x and z.
				transform.parent.parent.localPosition = new Vector3(transform.parent.parent.localPosition.x,-10000,transform.parent.parent.localPosition.z);
			}
			else {
				transform.parent.parent.localPosition = initPos;
			}
		}
	}
}
