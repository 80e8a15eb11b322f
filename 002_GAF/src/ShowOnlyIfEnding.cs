using UnityEngine;

public class ShowOnlyIfEnding : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Checked only once, in Awake.
		if (SaveObject.Get<Progress>().reachedBag) {
			gameObject.SetActive(false);
		}
	}
}
