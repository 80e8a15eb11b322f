using Chronos;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The project's tweens of plug-in values that DOTween has no shortcut for: tk2d sprite and text colour and scale, a
/// clipped sprite's right edge, and a Chronos clock's time scale. Each tween targets the object it changes.
/// </summary>
public static class DOTweenExtensions
{
    public static Tweener DOSpriteColor(this tk2dBaseSprite target, Color endValue, float duration)
    {
        return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
    }

    public static Tweener DOSpriteColor(this tk2dTextMesh target, Color endValue, float duration)
    {
        return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
    }

    public static Tweener DOSpriteScale(this tk2dBaseSprite target, Vector3 endValue, float duration)
    {
        return DOTween.To(() => target.scale, x => target.scale = x, endValue, duration).SetTarget(target);
    }

    /// <summary>
    /// Tweens x and y of the sprite's scale; z stays as it is.
    /// </summary>
    public static Tweener DOSpriteScale(this tk2dBaseSprite target, Vector2 endValue, float duration)
    {
        return target.DOSpriteScale(new Vector3(endValue.x, endValue.y, target.scale.z), duration);
    }

    /// <summary>
    /// Tweens the right edge of the visible part (clipTopRight.x, 0..1).
    /// </summary>
    public static Tweener DOClipRight(this tk2dClippedSprite target, float endValue, float duration)
    {
        return DOTween.To(() => target.clipTopRight.x, x => target.clipTopRight = new Vector2(x, target.clipTopRight.y), endValue, duration).SetTarget(target);
    }

    public static Tweener DOScale(this tk2dTextMesh target, Vector3 endValue, float duration)
    {
        return DOTween.To(() => target.scale, x => target.scale = x, endValue, duration).SetTarget(target);
    }

    /// <summary>
    /// Tweens the clock's own time scale (localTimeScale).
    /// </summary>
    public static Tweener DOTimeScale(this GlobalClock target, float endValue, float duration)
    {
        return DOTween.To(() => target.localTimeScale, x => target.localTimeScale = x, endValue, duration).SetTarget(target);
    }
}
