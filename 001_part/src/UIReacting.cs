/*
 * Stores the callback that ReactionFinished runs once and the flag that Interrupted sets. Both are
 * driven by messages from reactions.
 */
using UnityEngine;

public class UIReacting : UIItem {
	protected System.Action onFinishCallback;
	protected bool interrupted;

	void ReactionFinished () {
		if (onFinishCallback != null) {
			System.Action func = onFinishCallback;
			onFinishCallback = null;
			func();
		}
	}
	void Interrupted () {
		interrupted = true;
	}
}
