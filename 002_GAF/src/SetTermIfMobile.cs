/*
 * On Start, sets the sibling Localize component's term to newTerm.
 */
using UnityEngine;

public class SetTermIfMobile : MonoBehaviour {

	public string newTerm;

	void Start(){
		transform.GetComponent<I2.Loc.Localize>().SetTerm(newTerm);
	}

}
