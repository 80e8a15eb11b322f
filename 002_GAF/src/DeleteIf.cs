using UnityEngine;

public class DeleteIf : MonoBehaviour {
	public bool mobile;
	public bool webgl = true;
	// Use this for initialization
	void Awake () {
		// Only mobile is checked; webgl has no effect.
		if (mobile) Destroy (gameObject);
	}
}
