using UnityEngine;
using DG.Tweening;

/// <summary>
/// Slides its object back to the place it had when it woke, from wherever the code put it before
/// showing it (FPI.GotoMainScreen puts the hub off to the left, then shows it).
/// </summary>
public class UIReactionSlideHome : UIReaction
{
	Vector3 home;

	protected override void Awake()
	{
		base.Awake();
		home = transform.localPosition;
	}

	protected override void OnCalled(bool instant, bool onlyFetchTweens = false)
	{
		base.OnCalled(instant, onlyFetchTweens);

		tween = transform.DOLocalMove(home, .3f).SetEase(Ease.OutQuad);
	}
}
