using UnityEngine;

public class ShowMoneyInChest : MonoBehaviour {
	tk2dTextMesh text;
	
	public float mult;
	// Use this for initialization
	void Awake () {
		text=GetComponent<tk2dTextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		// Refreshed every frame: chest gold times mult, rounded, then spaced.
		text.text= UI.spacify(Mathf.RoundToInt( SaveObject.Get<Progress>().goldsInChest*mult));
	}
}
