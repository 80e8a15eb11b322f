/*
 * On enable, keeps the first child at its original local position when chestLevel > 0, and
 * otherwise shifts it 10000 units away on each axis.
 */
using UnityEngine;

public class ShowChestButtonMaybe : MonoBehaviour {
GameObject myGO;
	Vector3 origPos;
	// Use this for initialization
	void Awake () {
		myGO = transform.GetChild(0).gameObject;
		origPos = myGO.transform.localPosition;
	}
	
	void OnEnable () {
		myGO.transform.localPosition= SaveObject.Get<Progress>().chestLevel>0? origPos: origPos+new Vector3(-10000,-10000,-10000);
	}
}
