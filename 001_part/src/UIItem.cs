/*
 * Registers each UI item once, after first awakening its nested items. On destroy it unregisters
 * the item and destroys the enclosing pack when that pack has at most one child left.
 */
using UnityEngine;

public class UIItem : MonoBehaviour {
    [SerializeField] bool disableAtStart;

    bool awoke;
    void Awake () {
		// The guard lets an ancestor's Awake2 force this Awake early without it running twice.
		if (awoke) return;
		awoke = true;
		Awake2 ();
	}
	protected virtual void Awake2 () {
		UIItem[] kids = GetComponentsInChildren<UIItem>();
		int i = kids.Length;
		while (i-- > 0) kids[i].Awake();
		UI.AddItem (this);
		if (disableAtStart) gameObject.SetActive(false);
	}

	protected virtual void OnDestroy () {
		UI.RemoveItem (this);
		UIPack pack = GetComponent<UIPack>();
		if (pack == null) {
			pack = GetComponentInParent<UIPack>();
		}
		if (pack && pack.transform.childCount <= 1) {
			Destroy (pack.gameObject);
		}
	}
}
