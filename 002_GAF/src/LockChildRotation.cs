/*
 * Keeps world rotation fixed at its Awake value by reapplying it every LateUpdate.
 */
using UnityEngine;

public class LockChildRotation : MonoBehaviour {
	Quaternion fixedRotation;
	// Use this for initialization
	void Awake () {
		fixedRotation = transform.rotation;
	}
	
	void LateUpdate () {
		transform.rotation = fixedRotation;
	}
}
