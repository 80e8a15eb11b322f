/*
 * Loops a hint animation on the parent Puppet. The Y bounce starts at once, the X swipe after a
 * WaitToDo delay of 6, and each loop's last tween restarts it under a fixed key.
 */
using UnityEngine;
using DG.Tweening;

public class ClickAndDragDisplay : MonoBehaviour {


	void Awake () {
		transform.parent.GetComponent<Puppet> ().WaitToDo (() => {LoopX();}, 6);
		LoopY ();
	}

	void LoopX () {
		transform.parent.GetComponent<Puppet> ().Tween ("tweenX",
		    transform.DOLocalMoveX (-200, 0.6f).SetEase (Ease.InOutQuad).SetDelay (0.1f),
		    transform.DOLocalMoveX (0, 0.3f).SetEase (Ease.InOutQuad).SetDelay (0.9f).OnComplete (LoopX)
		);
	}

	void LoopY () {
		transform.parent.GetComponent<Puppet> ().Tween ("tweenY",
			transform.DOLocalMoveY (0, 0.2f).SetEase (Ease.OutQuad),
			transform.DOLocalMoveY (50, 0.35f).SetEase (Ease.InOutQuad).SetDelay (0.85f).OnComplete (LoopY)
		    );
		}
}
