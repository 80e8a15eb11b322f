using UnityEngine;


public class StaySameYAs : MonoBehaviour {
	public Transform toFollow;
	

	// Update is called once per frame
	void Update () {
		// Only Y is copied; X and Z keep their own values.
		var p = transform.position;
		p.y = toFollow.position.y;
		transform.position = p;
	}

}
