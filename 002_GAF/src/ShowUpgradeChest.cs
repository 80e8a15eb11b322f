/*
 * While chestLevel is below keysForChest.Length - 1, the button shows, and when FPI reports the
 * chest cannot be upgraded the "shader" renderer covers it and it becomes unavailable. At max
 * level the button is hidden. This is rechecked on enable and on updateUpgradeChest.
 */
using UnityEngine;

public class ShowUpgradeChest : MonoBehaviour {
	Renderer myGO;
	Vector3 origPos;
	UIButton bt;
	// Use this for initialization
	void Awake () {
		myGO = transform.FindChild("shader").GetComponent<Renderer>();
		origPos = myGO.transform.localPosition;
		
		Master.caller.Listen("updateUpgradeChest", OnEnable);
		
		bt = GetComponentInChildren<UIButton>();
	}
	
	void OnEnable () {
		if ((int)SaveObject.Get<Progress>().chestLevel<ShopStats.keysForChest.Length-1) {
			myGO.enabled=!FPI.inst.ChestCanBeUpgraded();
			bt.available =!myGO.enabled;
			bt.gameObject.SetActive(true);
		} else {
			bt.gameObject.SetActive(false);
			myGO.enabled=false;
		}
	}
}
