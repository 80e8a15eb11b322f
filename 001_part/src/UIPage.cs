/*
 * Shows and hides a grouped UI page by sending OnShow or OnHide to its reaction components. It
 * finishes either at once or later, when a reaction reports back through ReactionFinished. Pages
 * start hidden, and pages that are not transitions also hide on the hideEverything event. With
 * destroyWhenHid set, hiding can destroy the enclosing pack and unload unused assets.
 */
using UnityEngine;

public class UIPage : UIGrouped {
	protected bool _isShown;
	public bool isShown {
		get {
			return _isShown;
		}
	}
	public bool destroyWhenHid;
	bool alreadyShown;

	protected override void Awake2 () {
		base.Awake2 ();
		// Marking the page shown first stops Hide from returning early, so the start-up hide runs
		// at once and without reactions.
		_isShown = true;
		Hide (true, true);
		if (!(this is Transition)) {
			UI.caller.Listen ("hideEverything", onHideEverything);
		}
	}
	void onHideEverything () {
		if (_isShown) {
			Hide (true, true);
		}
	}
	void ShowInside (bool openGroup, bool instant = false, bool openAnyway = false) {
		if (_isShown && !openAnyway) return;
		
		_isShown = true;
		gameObject.SetActive (true);
		if (GetComponent <Puppet>()) {
			GetComponent <Puppet>().UnPoolSpecial();
		}
		
		Transform t = null;
		onFinishCallback = ShowFinished;
		Vector3 lsc = transform.localScale;
		Vector3 lp = transform.localPosition;
		Quaternion lr = transform.localRotation;
		// If an ancestor is inactive, the page is detached so that it becomes active in the
		// hierarchy while the message is sent. Its local transform is then restored, because
		// re-parenting keeps world values.
		if (!gameObject.activeInHierarchy) {
			t = transform.parent;
			transform.parent = null;
		}
		SendMessage ("OnShow", instant, SendMessageOptions.DontRequireReceiver);
		if (t != null) {
			transform.parent = t;
			transform.localRotation = lr;
			transform.localPosition = lp;
			transform.localScale = lsc;
		}
		if (!openGroup) {
			// When the page is still hidden by an ancestor, the group selection is forced to be
			// instant.
			GroupSelectMe(!gameObject.activeInHierarchy || instant); //needed for the transition...
		}
	}

	void ShowFinished () {
		onFinishCallback = null;
		SendMessage ("OnShowFinished", SendMessageOptions.DontRequireReceiver);
	}
	public void ShowGroup (bool instant = false, bool openAnyway = false) {
		ShowInside (true, instant, openAnyway);
	}
	public virtual void Show (bool applyImmediately = false, bool openAnyway = false) {
		ShowInside (false, applyImmediately, openAnyway);
		alreadyShown = true;

	}
	public virtual void Hide (bool applyImmediately = false, bool noReaction = false) {
		bool instant = applyImmediately;
		// A page that is already hidden is only processed again for an instant hide of an object
		// that is still active.
		if (!_isShown) {
			if (!instant) return;
			if (instant && !gameObject.activeSelf) return;
		}
		Transform t = null;
		if (!gameObject.activeInHierarchy) {
			t = transform.parent;
			transform.parent = null;
			instant = true;
		}
		gameObject.SetActive (true);
		// The Interrupted message, sent by a reaction during OnHide, sets this flag. Without it
		// there is nothing to wait for, so the hide completes at once.
		interrupted = false;
		if (!noReaction) {
			SendMessage ("OnHide", instant, SendMessageOptions.DontRequireReceiver);
		}
		if (!interrupted) {
			instant = true;
		}
		_isShown = false;
		if (instant) {
			if (!noReaction) {
				HideFinish();
			} else {
				gameObject.SetActive (false);
				// On the no-reaction path the pack is destroyed only if the page has been shown
				// before, which spares the hide done in Awake2.
				if (GetComponentInParent<UIPack>() && destroyWhenHid && alreadyShown) {
					Destroy (GetComponentInParent<UIPack>().gameObject);
					Resources.UnloadUnusedAssets();
				}
			}

		} else {
			// ReactionFinished runs this callback once the reactions have finished.
			onFinishCallback = HideFinish;
		}
		if (t != null) {
			transform.parent = t;
		}
	
	}
	void HideFinish () {
		SendMessage ("OnHideFinished", SendMessageOptions.DontRequireReceiver);
		gameObject.SetActive (false);
		if (GetComponentInParent <UIPack>() && destroyWhenHid) {
			
			Destroy (GetComponentInParent <UIPack>().gameObject);
			Resources.UnloadUnusedAssets();
		}
	}
	protected override void OnDestroy () {
		base.OnDestroy();
		UI.caller.CancelListen("hideEverything", onHideEverything);
	}
	protected override void UnGroupSelect(bool instant = false) {
		Hide (instant, false);
	}

}
