/*
 * Keeps a group of child renderers left-aligned. Each LateUpdate it measures their combined
 * horizontal extent relative to this object and shifts the local x so the left edge lands on the
 * original x, but only when rotation has not changed since the previous frame.
 */
using UnityEngine;

public class LeftenMe : MonoBehaviour {

	Renderer[] allRenderers;

	float originalX;

	void Awake () {
		allRenderers = GetComponentsInChildren<Renderer>();
		originalX = transform.localPosition.x;
	}

	void LateUpdate(){
		Vector2 b;
		if(lRot == transform.rotation){
			b = GetBounds();
			// A move happens only when the bounds pair changed by more than sqrt(3), which ignores
			// tiny fluctuations.
			if((b - lbds).sqrMagnitude > 3){
				lbds = b;
				Vector3 pos = transform.localPosition;
				pos.x = originalX;
				pos.x -= b.x;
				transform.localPosition = pos;
			}
		}
		lRot = transform.rotation;
	}

	Vector2 lbds;
	Quaternion lRot;

	Vector2 GetBounds(){
		try{
			float xm = 10000;
			float xM = -10000;
			int i = allRenderers.Length;
			while(i-- > 0){
				xm = Mathf.Min(allRenderers[i].bounds.min.x, xm);
				xM = Mathf.Max(allRenderers[i].bounds.max.x, xM);
			}
			return new Vector2(xm-transform.position.x, xM - transform.position.x);
		}
		catch{
			allRenderers = GetComponentsInChildren<Renderer>();
			return GetBounds();
		}
	}
}
