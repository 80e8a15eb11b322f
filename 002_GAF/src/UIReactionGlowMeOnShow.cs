/*
 * Plays a short flare when the reaction fires: the page moves 10 units along -z, the rays spin
 * while popping in and out, and the glow fades. When the fade finishes, the page hides itself.
 */
using UnityEngine;
using DG.Tweening;

public class UIReactionGlowMeOnShow : UIReaction
{
	tk2dBaseSprite rays;
	tk2dBaseSprite glow;

	protected override void Awake()
	{
		base.Awake();
		
		if(transform.FindChild("rays")) { rays = transform.FindChild("rays").GetComponent<tk2dBaseSprite>(); }
		if(transform.FindChild("glow")) { glow = transform.FindChild("glow").GetComponent<tk2dBaseSprite>(); }
	}
	
	protected override void OnCalled(bool instant, bool onlyFetchTweens = false)
	{
		base.OnCalled(instant, onlyFetchTweens);
		
		ShowCardFlipGlow();
	}
	
	void ShowCardFlipGlow ()
	{		
		transform.Translate(new Vector3(0, 0, -10));
		
		rays.transform.rotation = new Quaternion();
		rays.transform.DORotate(new Vector3(0, 0, 60), 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetDelay(0.1f);
		
		rays.transform.localScale = new Vector3(0, 0, 1);
		// The grow tween lasts 0.1 s and the shrink waits 0.1 s, so the rays reach full size just
		// as they start to shrink, finishing at 0.35 s.
		rays.transform.DOScale(1, 0.1f).SetEase(Ease.OutQuart);
		rays.transform.DOScale(0, 0.25f).SetEase(Ease.InQuart).SetDelay(0.1f);
		
		glow.color = new Color(1, 1, 1, 1);
		glow.DOSpriteColor(new Color(1, 1, 1, 0), 0.3f).SetEase(Ease.InQuad).OnComplete(()=>
		{			
			GetComponent<UIPage>().Hide(true, false);
		});
	}
}
