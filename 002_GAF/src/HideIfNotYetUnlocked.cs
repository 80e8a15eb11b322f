/*
 * Each time it is enabled, shows or hides its first child from a bool field of the saved Progress
 * named by availableVariable.
 */
using UnityEngine;
using System.Reflection;

public class HideIfNotYetUnlocked : MonoBehaviour {
	FieldInfo availableInfo;
	public string availableVariable;

	GameObject toAffect;
	void Awake() {
		availableInfo = typeof(Progress).GetField(availableVariable);
		toAffect = transform.GetChild(0).gameObject;
	}


	void OnEnable() {
		toAffect.SetActive((bool)availableInfo.GetValue(SaveObject.Get<Progress>()));
	}
}
