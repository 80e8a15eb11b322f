using UnityEngine;


public class StayAtSameXAs : MonoBehaviour {
	public Transform toFollow;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Position is a value type, so it is copied, edited and written back; only X follows the
		// target.
		var p = transform.position;
		// Throws if toFollow is unassigned.
		p.x = toFollow.position.x;
		transform.position = p;
	}

}
