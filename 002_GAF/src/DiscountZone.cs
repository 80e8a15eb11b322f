/*
 * Redraws discount tickets for the shop item. It pools the existing children, then places one
 * ticket per discount along the span taken from the discountSpan child.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiscountZone : ShopItemPart {
	private float span;

	void Awake () {
		span = transform.FindChild ("discountSpan").localPosition.x;
	}

	public override void UpdateMe () {
		base.UpdateMe ();
		Pooled[] pools = GetComponentsInChildren<Pooled> ();
		int i = pools.Length;

		while (i-->0) {
			pools[i].Pool ();
		}

		List<float> disList = item.discounts;

		i = disList.Count;

		float div = i + 1;

		while (i-->0) {
			GameObject dis = Pooled.instantiate ("ui/discountTicket");
			dis.transform.parent = transform;
			// The span is split evenly: with two discounts, tickets sit at 1/3 and 2/3 of it, each
			// slightly offset in z.
			float spanMul = span * (i + 1) / div;
			dis.transform.localPosition = new Vector3 (spanMul, 0 , i * 0.2f);
			dis.GetComponentInChildren <tk2dTextMesh> ().text = "-" + disList [i] * 100 + "%";
		}
	}
}
