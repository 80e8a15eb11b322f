/*
 * On enable, keeps the first child at its original local position while consumables are available,
 * and otherwise shifts it by (-500, -10000, -10000).
 */
using UnityEngine;

public class ShowConsumButtonMaybe : MonoBehaviour {
GameObject myGO;
	Vector3 origPos;
	// Use this for initialization
	void Awake () {
		myGO = transform.GetChild(0).gameObject;
		origPos = myGO.transform.localPosition;
	}
	
	void OnEnable () {
		myGO.transform.localPosition= SaveObject.Get<Progress>().consumablesAvailable? origPos: origPos+new Vector3(-500,-10000,-10000);
	}
}
