/*
 * Shows this object and its gauge only when KongStats.bc is true, and shows the bt_getSecondChest
 * button only when it is false. This is rechecked on enable and on UpdateHasDoubleChestStatus.
 */
using UnityEngine;

public class ShowIfChest : MonoBehaviour {
	public Transform myGauge;
	// Use this for initialization
	void Awake () {
		Master.caller.Listen("UpdateHasDoubleChestStatus", CheckIfHasChest);
	}
	
	void OnEnable () {
		CheckIfHasChest();
	}
	
	void CheckIfHasChest() {
		if (!SaveObject.Get<KongStats>().bc) {
			gameObject.SetActive(false);
			myGauge.gameObject.SetActive(false);
			UI.Get("bt_getSecondChest",true).gameObject.SetActive(true);
		} else {
			gameObject.SetActive(true);
			myGauge.gameObject.SetActive(true);
			UI.Get("bt_getSecondChest",true).gameObject.SetActive(false);
		}
	}
}
