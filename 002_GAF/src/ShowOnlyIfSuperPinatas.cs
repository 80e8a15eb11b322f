/*
 * Shows the object only when KongStats.sp equals isPositive, rechecked on enable and on
 * SuperPinataStateChanged. With a BuyWithMoneyButton on the same object, SetDisappear receives the
 * opposite of the visibility.
 */
using UnityEngine;

public class ShowOnlyIfSuperPinatas : MonoBehaviour {
	public bool isPositive;
	BuyWithMoneyButton myBuy;
	// Use this for initialization
	void Awake () {
		Master.caller.Listen("SuperPinataStateChanged", OnSuper);
		myBuy = GetComponent<BuyWithMoneyButton>();
	}
	
	void OnSuper() {
		OnEnable();
	}
	
	void OnEnable () {
		if (myBuy==null) {
			gameObject.SetActive((bool)SaveObject.Get<KongStats>().sp== isPositive);
		} else {
			if ((bool)SaveObject.Get<KongStats>().sp != isPositive) {
				gameObject.SetActive(false);
				myBuy.SetDisappear(true);
			} else {
				gameObject.SetActive(true);
				myBuy.SetDisappear(false);
			}
		}
	}
}
