/*
 * Base class for tween-driven reactions to the show/hide, highlight and select messages on their
 * object, filtered by trigger and condition. A forward call cancels same-type peers, replays the
 * tween or lets the subclass build one in OnCalled, and on completion sends ReactionFinished to
 * the owning item once no interrupting reaction is still running. Bilateral triggers play the
 * tween backwards on the opposite message. Tweens pause on Freeze or on disable and resume on
 * Unfreeze or enable if they were playing.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class UIReaction : MonoBehaviour {
	public ReactionTrigger trigger;
	public ReactionCondition condition;
	protected GameObject myItem;
	protected Tweener tween;
	bool playing;
	protected bool reacting;
	protected bool doAnyway;
	protected bool interrupt = true;
	virtual protected void Awake() {
		// Objects that have a UIClassModel are left without an item here, to be set through
		// SetMyItem.
		if (myItem == null && GetComponent<UIClassModel>() == null) {
			SetMyItem (gameObject);
		}
		UI.caller.Listen ("Freeze", OnFreeze);
		UI.caller.Listen ("Unfreeze", OnUnFreeze);

	}
	void OnDestroy () {
		UI.caller.CancelListen ("Freeze", OnFreeze);
		UI.caller.CancelListen ("Unfreeze", OnUnFreeze);
	}
	void OnUnFreeze () {
		if (tween != null) {
			if (playing) {
				tween.Play();
			}
		}
	}
	void OnFreeze () {
		if (tween != null) {
			playing = tween.IsPlaying();
			tween.Pause();
		}
	}
	virtual protected void OnCalled (bool instant, bool onlyFetchTweens = false) {
	}
	/// <summary>
	/// Triggers that pair a forward message with a reverse one, which plays the same tween
	/// backwards.
	/// </summary>
	bool isBilateral {
		get {
			return trigger == ReactionTrigger.HighlightUnHighlight || trigger == ReactionTrigger.ShowHide || trigger == ReactionTrigger.SelectUnselect;
		}
	}
	void OnCalledWrapped (bool instant) {
		if (ConditionNotMet(instant)) return;
		CancelMyPeers();
		reacting = true;
		// An existing tween, for example one that was playing backwards, is turned around instead
		// of being rebuilt.
		if (tween != null) {
			tween.PlayForward();
			tween.OnComplete(OnComplete);
		} else {
			OnCalled (instant);
			if (tween != null) {
				tween.OnComplete(OnComplete);
				if (instant) {
					tween.Complete();
				}
			}
		}

	}
	bool ConditionNotMet (bool instant) {
		// Always passes in every case. Instant passes only for instant calls, NonInstant only for
		// animated ones, and any other condition fails.
		if (condition == ReactionCondition.Always) {
			return false;
		}
		if (condition == ReactionCondition.Instant && instant) {
			return false;
		}
		if (condition == ReactionCondition.NonInstant && !instant) {
			return false;
		}
		return true;
	}

	void OnCalledReverseWrapped (bool instant) {
		CancelMyPeers();
		reacting = true;
		if (tween != null) {
			tween.PlayBackwards();
			tween.OnRewind(OnComplete);
		} else {
			OnCalled (instant, true);
			if (tween != null) {
				tween.OnRewind(OnComplete);
				if (!instant) {
					// Jumps to just before the end of the fresh tween and plays it backwards, so
					// the reverse starts from the shown state.
					tween.Goto(tween.Duration() - .02f);
					tween.PlayBackwards();
				} else {
					// An instant reverse snaps the tween to its start and drops it. OnRewind is
					// expected to report completion.
					tween.Rewind();
					tween.Kill(false);
					tween = null;
				}
			} else {
				// With no tween to reverse, the subclass handles the reverse call itself.
				OnUnCalled (instant);
			}
		}
	}
	virtual protected void OnUnCalled (bool instant) {

	}
	void CancelMyPeers () {
		UIReaction[] comps = GetComponents <UIReaction>();
		int i = comps.Length;
		Type myType = GetType();
		while (i-- > 0) {
			UIReaction oUi = comps[i];
			if (myType == oUi.GetType()) {
				// Every component of exactly the same type is stopped. Bilateral reactions spare
				// themselves so that their own tween can be reversed.
				if (!isBilateral || oUi != this) {
					oUi.KillCall ();
				}
			}
		}
	}
	void KillCall () {
		if (tween != null) {
			tween.OnComplete (null);
			tween.Kill(false);
			tween = null;
			reacting = false;
		}
	}
	virtual protected void EndCall () {
		if (tween != null) {
			tween.OnComplete (null);
			tween.Complete();
			tween = null;
			reacting = false;
		}
	}
	virtual protected void OnComplete () {
		reacting = false;
		UIReaction[] comps = GetComponents<UIReaction>();
		bool free = true;
		int i = comps.Length;
		while (i-- > 0) {
			// ReactionFinished is held back while any reaction on this object that interrupts is
			// still running, so the item hears it once, from the last one.
			if (comps[i].reacting && comps[i].interrupt) {
				free = false;
				break;
			}
		}
		if (free) {
			myItem.SendMessage ("ReactionFinished", SendMessageOptions.DontRequireReceiver);
		}
		tween = null;
	}
	
	void OnHighlight (bool instant) {
		if (trigger == ReactionTrigger.UnHighlight) {
			// A pending unhighlight tween is jumped to its end before the highlight starts.
			EndCall ();
		}
		if (trigger == ReactionTrigger.Highlight || trigger == ReactionTrigger.HighlightUnHighlight) {
			OnCalledWrapped (instant);
			if (!instant) {
				InterruptIfNeeded();
			}
		}
	}
	void OnUnHighlight (bool instant) {
		if (trigger == ReactionTrigger.UnHighlight || trigger == ReactionTrigger.HighlightUnHighlight) {
			if (trigger == ReactionTrigger.UnHighlight) {
				OnCalledWrapped (instant);
			} else {
				OnCalledReverseWrapped (instant);
			}
			if (!instant) {
				InterruptIfNeeded();
			}
		}
	}
	void OnSelect (bool instant) {

		if (trigger == ReactionTrigger.Select || trigger == ReactionTrigger.SelectUnselect) {
			OnCalledWrapped (instant);
			if (!instant) {
				InterruptIfNeeded();
			}
		}
	}
	void OnUnSelect (bool instant) {
		if (trigger == ReactionTrigger.UnSelect || trigger == ReactionTrigger.SelectUnselect) {
			if (trigger == ReactionTrigger.UnSelect) {
				OnCalledWrapped (instant);
			} else {
				OnCalledReverseWrapped (instant);
			}
			if (!instant) {
				InterruptIfNeeded();
			}
		}
	}
	void OnShow (bool instant) {
		if (trigger == ReactionTrigger.Show || trigger == ReactionTrigger.ShowHide) {
			OnCalledWrapped (instant);
			if (!instant) {
				InterruptIfNeeded();
			}
		}
	}
	void OnHide (bool instant) {
	    
		if (trigger == ReactionTrigger.Hide || trigger == ReactionTrigger.ShowHide) {

            if (trigger == ReactionTrigger.Hide) {
				OnCalledWrapped (instant);
			} else {
				OnCalledReverseWrapped (instant);
			}
			if (!instant) {
				InterruptIfNeeded();
			}
		}
	}
	void InterruptIfNeeded () {
		if (interrupt) {
			// Tells the item to wait for ReactionFinished instead of finishing the hide at once.
			myItem.SendMessage ("Interrupted", SendMessageOptions.DontRequireReceiver);
		}
	}

	virtual public void SetMyItem (GameObject obj) {
		myItem = obj;
	}
	void OnDisable () {
		// doAnyway lets subclasses keep their tween running while the object is inactive.
		if (tween != null && !doAnyway) {
			playing = tween.IsPlaying();
			tween.Pause();
		}

	}
	void OnHideFinished () {
		// The tween is forgotten after a hide, so the next call builds a new one.
		tween = null;
	}
	void OnEnable () {
		if (tween != null) {
			if (playing) {
				tween.Play();
			}
		}
	}
}
