/*
 * Binds each child ShopItemPart to the shown item and refreshes it. On shopUpdated it refreshes
 * only the parts already bound. In the tutorial it points at the buy button for opponent2.
 */
using UnityEngine;

public class ShopItemExtension : MonoBehaviour
{
    ShopItemPart[] childs;
    void Awake()
    {
        childs = GetComponentsInChildren<ShopItemPart>();
        Master.caller.Listen("shopUpdated", OnShopUpdated);
    }

    void OnShopUpdated()
    {
        for (int i = childs.Length; i-- > 0; )
        {
            if (childs[i].item != null)
                childs[i].UpdateMe();
        }
    }

    public void showItem(ShopItem item)
    {
        for (int i = childs.Length; i-- > 0; )
        {
            childs[i].Initialize(item);
            childs[i].UpdateMe();
        }

        if (FPI.inst.firstOpponentTuto && item.stat == "opponent2")
		{
			UI.PointTo("buyButton", FPI.pointer);
		}


    }
}
