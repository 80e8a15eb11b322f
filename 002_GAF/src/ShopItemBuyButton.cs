/*
 * Selection succeeds only if the item passes its purchase check; the purchase then follows.
 */
using UnityEngine;

public class ShopItemBuyButton : UIButton
{
	
	public override bool Select(bool instant = false)
	{
	    if (GetComponent<ShopItemBuyButtonScript>().Select() && base.Select(instant))
            GetComponent<ShopItemBuyButtonScript>().SelectReal();
	    return true;
	}
	
}
