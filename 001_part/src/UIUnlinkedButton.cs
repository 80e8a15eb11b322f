/*
 * A button whose empty overrides skip registration, child awakening and pack cleanup.
 */
using UnityEngine;

public class UIUnlinkedButton : UIButton {
	protected override void Awake2 () {
	}
	protected override void OnDestroy () {
	}
}
