// Stand-in for DOTween (DG.Tweening): ShortcutExtensions, the Transform shortcuts the game calls (move, local
// move, scale, rotate, punch and shake). Each tween targets the transform, so it dies with it.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.To(() => target.position, x => target.position = x, endValue, duration);
            t.plugOptions.snapping = snapping;
            return t.SetTarget(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.To(() => target.position, x => target.position = x, new Vector3(endValue, 0f, 0f), duration);
            t.plugOptions.axisConstraint = AxisConstraint.X;
            t.plugOptions.snapping = snapping;
            return t.SetTarget(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.To(() => target.position, x => target.position = x, new Vector3(0f, endValue, 0f), duration);
            t.plugOptions.axisConstraint = AxisConstraint.Y;
            t.plugOptions.snapping = snapping;
            return t.SetTarget(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration);
            t.plugOptions.snapping = snapping;
            return t.SetTarget(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.To(() => target.localPosition, x => target.localPosition = x, new Vector3(endValue, 0f, 0f), duration);
            t.plugOptions.axisConstraint = AxisConstraint.X;
            t.plugOptions.snapping = snapping;
            return t.SetTarget(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = DOTween.To(() => target.localPosition, x => target.localPosition = x, new Vector3(0f, endValue, 0f), duration);
            t.plugOptions.axisConstraint = AxisConstraint.Y;
            t.plugOptions.snapping = snapping;
            return t.SetTarget(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        // Euler end rotation (world). Fast: each axis the short way; FastBeyond360: the full difference;
        // LocalAxisAdd / WorldAxisAdd: turns by endValue around the local / world axes.
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            TweenerCore<Quaternion, Vector3, QuaternionOptions> t = new TweenerCore<Quaternion, Vector3, QuaternionOptions>(
                () => target.rotation, x => target.rotation = x, endValue, duration, QuaternionPlugin.Instance);
            t.plugOptions.rotateMode = mode;
            return DOTween.Register(t).SetTarget(target);
        }

        // Punches the local position towards punch and springs back (elasticity 0..1: how far it goes past the
        // start on the way back), ending where it started.
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t = DOTween.PunchTween(() => target.localPosition, x => target.localPosition = x, punch, duration, vibrato, elasticity);
            t.plugOptions.snapping = snapping;
            return t.SetTarget(target);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t = DOTween.ShakeTween(() => target.localPosition, x => target.localPosition = x, duration, strength, vibrato, randomness, fadeOut);
            t.plugOptions.snapping = snapping;
            return t.SetTarget(target);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return DOTween.ShakeTween(() => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x), duration, strength, vibrato, randomness, fadeOut)
                .SetTarget(target);
        }
    }
}
