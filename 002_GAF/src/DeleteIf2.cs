using UnityEngine;

public class DeleteIf2 : MonoBehaviour {
	public bool webgl;
	public bool android;
	public bool ios;
	// Use this for initialization
	void Awake () {
		// Only android is checked; webgl and ios have no effect.
		if (android) Destroy (gameObject);
	}
}
