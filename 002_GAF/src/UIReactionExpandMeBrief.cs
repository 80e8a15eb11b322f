using UnityEngine;
using DG.Tweening;

/// <summary>
/// Expands its object briefly: up to half again its size, then back.
/// </summary>
public class UIReactionExpandMeBrief : UIReaction
{
    /// <summary>
    /// Runs the expansion at once, for an object that is spawned rather than shown as a page.
    /// </summary>
    public void overrideOnEnable()
    {
        Vector3 scale = transform.localScale;
        transform.DOScale(scale * 1.5f, 0.15f).SetEase(Ease.OutQuad);
        transform.DOScale(scale, 0.2f).SetEase(Ease.InQuad).SetDelay(0.15f);
    }
}
