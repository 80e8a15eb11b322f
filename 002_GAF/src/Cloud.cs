/*
 * Returns a cloud to its pool once it drifts left of x = -2000.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {
	
	private Pooled pool;
	private Transform myTrans;
	void Awake () {
		pool = GetComponent<Pooled> ();
		myTrans = transform;
	}
	
	void Update () {
		if (myTrans.position.x < -2000) {
			pool.Pool ();
		}
	}
}
