/*
 * Pooled hit effect: on instantiate the sprite starts at quarter scale and tweens to 2x over 0.11
 * s with OutQuint, then Puppet.Pool is called.
 */
using UnityEngine;
using DG.Tweening;

public class Smack : MonoBehaviour
{
	private Puppet pup;
	private tk2dSprite spr;
	
	public void OnInstantiate () {
		spr.scale = new Vector3(.25f,.25f,1);
		pup.Tween("tween",
			spr.DOSpriteScale(new Vector2(2,2), .11f)
				.SetEase(Ease.OutQuint)
				.OnComplete(pup.Pool)
			);
	}
	public void Awake()
	{
		spr = GetComponent<tk2dSprite>();
		pup = GetComponent<Puppet>();
	}
}
