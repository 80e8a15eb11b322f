/*
 * One level marker: it shows its number as plain text, or, when acquired, clears that text and
 * shows the gotTag stamp with the number. The delimiter sits half a span to the right of the
 * marker.
 */
using UnityEngine;

public class ShowLevelsPart : MonoBehaviour {
	tk2dTextMesh text;
	
	GameObject stamp;
	
	Transform delimiter;
	
	tk2dTextMesh stampText;
	
	void Awake() {
		delimiter = transform.FindChild("delimiter");
		stamp = transform.FindChild("gotTag").gameObject;
		text=GetComponent<tk2dTextMesh>();
		stampText = stamp.transform.GetComponentInChildren<tk2dTextMesh>();
	}
	
	internal void start(float spanPerLevel, int mL, bool acquired) {
		// If start runs before Awake has cached the children, Awake is run by hand, with the
		// transform briefly detached from its parent and then reattached.
		if (delimiter == null) {
			Transform t = transform.parent;
			transform.parent= null;
			Awake();
			transform.parent = t;
		}	
		delimiter.localPosition = new Vector3(spanPerLevel*.5f,0,0);
		stamp.SetActive(acquired);
		if (acquired) {
			text.text=string.Empty;
			stampText.text =mL+"";
		} else {
			text.text = mL+"";
		}
	}
}
