/*
 * Plays a flame burst: Show activates the object and stretches the sprite, Hide shrinks it, and
 * Hide2 deactivates it. Both tweens run through the parent Puppet under one name-based key.
 */
using UnityEngine;
using DG.Tweening;

public class FXRocketFlame : Base {
	Puppet myPup;

	void Awake(){
		myPup = GetComponentInParent<Puppet>();
	}

	public void Show(){
		gameObject.SetActive(true);
		spr.scale = new Vector3(0.2f,5f,1f);
		myPup.Tween(name+"scaling",spr.DOSpriteScale(new Vector3(3f,1.5f,1f),0.15f).OnComplete(Hide).SetEase(Ease.OutQuad));
	}

	void Hide(){
		myPup.Tween(name+"scaling",spr.DOSpriteScale(new Vector3(0.3f,0.3f,1f),0.15f).OnComplete(Hide2).SetEase(Ease.InQuad));
	}

	void Hide2(){
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Cancels by the same key that Show and Hide use, including when Hide2 turns the object off.
	/// </summary>
	void OnDisable(){
		myPup.CancelTween(name+"scaling");
	}
}
