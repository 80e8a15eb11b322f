// Stand-in for DOTween (DG.Tweening.Plugins.Options): the per-tween options of each kind of value tween.
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions
    {
    }

    public struct FloatOptions
    {
        public bool snapping;
    }

    public struct VectorOptions
    {
        public AxisConstraint axisConstraint;
        public bool snapping;
    }

    public struct ColorOptions
    {
        public bool alphaOnly;
    }

    public struct QuaternionOptions
    {
        public RotateMode rotateMode;
        // The rotation read at startup (the *AxisAdd modes turn from it).
        internal Quaternion startRotation;
    }

    public struct Vector3ArrayOptions
    {
        public bool snapping;
        // Length of each leg of the path, in seconds (scaled to the tween's duration at startup).
        internal float[] durations;
    }
}
