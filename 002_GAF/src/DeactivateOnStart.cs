/*
 * Hides its game object by deactivating it on the first Start call.
 */
using UnityEngine;

public class DeactivateOnStart : MonoBehaviour {
	void Start () {
		gameObject.SetActive (false);
	}
}
