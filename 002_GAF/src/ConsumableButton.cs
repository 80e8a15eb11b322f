/*
 * Shop button for consumables: it answers its stat's echo with itself, refreshes on enable, buys
 * on select and offers no discount item.
 */
using UnityEngine;

public class ConsumableButton : ShopItem {
	protected override void Awake () {
		base.Awake ();
		Master.caller.ListenEcho (stat, returnMe);
	}

	ShopItem returnMe () {
		return this;
	}

	protected override void OnEnable () {
		base.OnEnable ();
		UpdateMe ();
	}

	void OnSelect () {
		TryToBuy ();
	}

	protected override ShopItem canBeDiscountedCallback () {
		return null;
	}
}
