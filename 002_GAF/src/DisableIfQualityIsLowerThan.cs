/*
 * Below the required quality setting, disables the listed behaviours, or the whole GameObject when
 * none are listed.
 */
using UnityEngine;

public class DisableIfQualityIsLowerThan : MonoBehaviour {
	public int disableIf;
	public Behaviour[] behaviours;

	// Use this for initialization
	void Awake () {
		if (GameMaster.settings.quality < disableIf) {
				if (behaviours == null || behaviours.Length == 0) {
						gameObject.SetActive (false);
				} else {
						int i = behaviours.Length;
						while (i-->0) {
								behaviours [i].enabled = false;
						}
				}
		}
	}
}
