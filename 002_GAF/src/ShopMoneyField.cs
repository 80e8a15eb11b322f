/*
 * Displays the saved gold amount with spacing, refreshing on enable and whenever "shopUpdated" is
 * announced.
 */
using UnityEngine;


public class ShopMoneyField : MonoBehaviour {

	tk2dTextMesh text;
	
	void Awake () {
		text = (tk2dTextMesh)GetComponent("tk2dTextMesh");
		Master.caller.Listen("shopUpdated",UpdateMe);
	}

	void UpdateMe () {
		// Clamps the stored gold to the range 0 to 5,000,000,000,000,000 and writes the clamped
		// value back to the save progress.
		if (SaveObject.Get<Progress>().golds<0) {
			SaveObject.Get<Progress>().golds = 0L;
		}
		
		if (SaveObject.Get<Progress>().golds>5000000000000000) {
			SaveObject.Get<Progress>().golds = 5000000000000000;
		}
		
		text.text = UI.spacify(SaveObject.Get<Progress>().golds);
		
		// From one trillion gold upward the text shrinks to 85% scale.
		if (SaveObject.Get<Progress>().golds >= 1000000000000L) {
			text.scale = new Vector3(.85f,.85f,.85f);
		}
		else {
			text.scale = new Vector3(1f,1f,1f);
		}
	}
	
	void OnEnable () {
		UpdateMe();
	}
}
