using UnityEngine;

public class ShowDoubleMoneyTimeLeft : MonoBehaviour {

	tk2dTextMesh text;
	// Use this for initialization
	void Awake () {
		text = GetComponent<tk2dTextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		// Fractions are dropped. The text is blank once time runs out or double money is off.
		int timeLeft = (int)SaveObject.Get<Times>().doubleMoneyTimeLeft;
		if (timeLeft>0 && GameMaster.playerStats.doubleMoney) {
			text.text = UI.Timify(timeLeft);
		} else {
			text.text = string.Empty;
		}
	}
}
