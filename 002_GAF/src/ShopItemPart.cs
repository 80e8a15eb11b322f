/*
 * Base for views bound to one ShopItem, which subclasses refresh through UpdateMe.
 */
using UnityEngine;

public class ShopItemPart : MonoBehaviour
{
    public ShopItem item;
	
	public virtual void UpdateMe() {}
	
	public virtual void Initialize(ShopItem shopItem)
	{
		item = shopItem;
	}
	
}
