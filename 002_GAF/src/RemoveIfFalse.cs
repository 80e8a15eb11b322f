/*
 * Destroys its object in Awake when the named public bool field of saved Progress is false; an
 * empty name keeps the object.
 */
using UnityEngine;
using System.Reflection;

public class RemoveIfFalse : MonoBehaviour {
    public FieldInfo availableInfo;
    public string availableVariable;

    void Awake() {
        if (!string.IsNullOrEmpty(availableVariable)) {
            availableInfo = typeof(Progress).GetField(availableVariable);
            if (!(bool)availableInfo.GetValue(SaveObject.Get<Progress>())) {
                Destroy(gameObject);
            }
        }
    }
}
