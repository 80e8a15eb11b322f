/*
 * Binds a buy button to a shop item. The shader shows while the item can't be bought, and
 * selection is gated by the tutorial and purchase rules. A successful purchase plays a sound, adds
 * a key and spawns it at the button.
 */
using UnityEngine;

public class ShopItemBuyButtonScript : ShopItemPart
{
	UIButton button;
	
	public Renderer shader;
	
	void Awake()
	{
		button = GetComponent<ShopItemBuyButton>();
	}
	
	public override void Initialize (ShopItem shopItem)
	{
		if (item != null)
	    item.selected = false;
        shopItem.selected = true;
		
		base.Initialize (shopItem);
	}
	
	public override void UpdateMe ()
	{
		button.available = item.isAvailable;
		
		shader.enabled = !item.canBeBought;
		
		base.UpdateMe ();
	}
	
	
	public bool Select()
	{
		if (FPI.inst.firstOpponentTuto)
		{
			if (item == null || item.stat != "opponent2")
				return false;
		}
		
		return item.canBeBought;
	}
	
	internal void SelectReal()
	{
		if (item.TryToBuy())
		{
			AudioController.Play("BB3_SFX_Purchase_Sound");
			SaveObject.Get<Progress>().numKeys++;
			FPI.inst.SpawnKey(transform.position);
		}
	}
}
