/*
 * Shows the first child on enable only while a sale is current and wasInSale is set, and hides it
 * on NoMoreSale. With isOnlyNoMoreSale, enabling changes nothing.
 */
using UnityEngine;

public class ShowOnlyIfFlash : MonoBehaviour {

	GameObject go;
	public bool isOnlyNoMoreSale;
	// Use this for initialization
	void Awake () {
		go=transform.GetChild(0).gameObject;
		Master.caller.Listen("NoMoreSale", onNoMoreSale);
	}
	
	void onNoMoreSale() {
		if (go==null) return;
		go.SetActive(false);
	}
	
	void OnEnable () {
		if (!isOnlyNoMoreSale) go.SetActive(!string.IsNullOrEmpty(SaveObject.Get<Progress>().currentSale) && SaveObject.Get<Progress>().wasInSale);
	}
}
