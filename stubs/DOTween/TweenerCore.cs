// Stand-in for DOTween (DG.Tweening.Core): TweenerCore, the getter/setter delegates, and the plug-ins that
// turn a start value, an end value and an eased fraction into the value set on the target.
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    // T1: the type the getter/setter work with; T2: the type of the start/end values; TPlugOptions: options.
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue;
        public T2 endValue;
        public T2 changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal readonly TweenPlugin<T1, T2, TPlugOptions> plugin;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            TweenPlugin<T1, T2, TPlugOptions> plugin)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.plugin = plugin;
        }

        internal override bool Startup()
        {
            // The stub catches a failing getter here whatever DOTween.useSafeMode is set to;
            // DOTween itself wraps this read in a try only in safe mode and otherwise lets the
            // exception through.
            if (!isFrom)
            {
                // DOTween's safe mode: a getter that fails at startup (what it reads is gone) kills the tween.
                try { startValue = plugin.ToStartValue(this, getter()); }
                catch (System.Exception) { return false; }
                if (isRelative)
                {
                    endValue = plugin.Add(this, startValue, endValue);
                }
            }
            plugin.SetChangeValue(this);
            if (isSpeedBased)
            {
                // With SetSpeedBased the duration was given in units per second.
                float speed = duration;
                // A speed of zero or less gives a zero duration here, so the tween ends on its
                // first update; DOTween has no such case and divides the distance by the speed as
                // given.
                duration = speed > 0f ? plugin.Distance(this) / speed : 0f;
            }
            return true;
        }

        internal override void ApplyAt(float time, int loopIndex)
        {
            plugin.Apply(this, time, loopType == LoopType.Incremental ? loopIndex : 0);
        }

        internal override void SetFrom(bool relative)
        {
            if (TargetIsGone())
            {
                DOTween.KillTween(this, false);
                return;
            }
            T2 current = plugin.ToStartValue(this, getter());
            startValue = relative || isRelative ? plugin.Add(this, current, endValue) : endValue;
            endValue = current;
            isFrom = true;
            plugin.SetChangeValue(this);
            plugin.Apply(this, 0f, 0);
        }
    }

    internal abstract class TweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        internal abstract T2 ToStartValue(TweenerCore<T1, T2, TPlugOptions> t, T1 value);

        internal abstract T2 Add(TweenerCore<T1, T2, TPlugOptions> t, T2 a, T2 b);

        internal abstract void SetChangeValue(TweenerCore<T1, T2, TPlugOptions> t);

        internal abstract float Distance(TweenerCore<T1, T2, TPlugOptions> t);

        // time: local time inside the loop; increments: finished loops to add (Incremental loops only).
        internal abstract void Apply(TweenerCore<T1, T2, TPlugOptions> t, float time, int increments);
    }

    internal sealed class FloatPlugin : TweenPlugin<float, float, FloatOptions>
    {
        internal static readonly FloatPlugin Instance = new FloatPlugin();

        internal override float ToStartValue(TweenerCore<float, float, FloatOptions> t, float value) { return value; }

        internal override float Add(TweenerCore<float, float, FloatOptions> t, float a, float b) { return a + b; }

        internal override void SetChangeValue(TweenerCore<float, float, FloatOptions> t) { t.changeValue = t.endValue - t.startValue; }

        internal override float Distance(TweenerCore<float, float, FloatOptions> t) { return Math.Abs(t.changeValue); }

        internal override void Apply(TweenerCore<float, float, FloatOptions> t, float time, int increments)
        {
            float v = t.startValue + t.changeValue * (increments + t.EasedAt(time));
            t.setter(t.plugOptions.snapping ? (float)Math.Round(v) : v);
        }
    }

    internal sealed class DoublePlugin : TweenPlugin<double, double, NoOptions>
    {
        internal static readonly DoublePlugin Instance = new DoublePlugin();

        internal override double ToStartValue(TweenerCore<double, double, NoOptions> t, double value) { return value; }

        internal override double Add(TweenerCore<double, double, NoOptions> t, double a, double b) { return a + b; }

        internal override void SetChangeValue(TweenerCore<double, double, NoOptions> t) { t.changeValue = t.endValue - t.startValue; }

        internal override float Distance(TweenerCore<double, double, NoOptions> t) { return (float)Math.Abs(t.changeValue); }

        internal override void Apply(TweenerCore<double, double, NoOptions> t, float time, int increments)
        {
            t.setter(t.startValue + t.changeValue * (increments + (double)t.EasedAt(time)));
        }
    }

    internal sealed class IntPlugin : TweenPlugin<int, int, NoOptions>
    {
        internal static readonly IntPlugin Instance = new IntPlugin();

        internal override int ToStartValue(TweenerCore<int, int, NoOptions> t, int value) { return value; }

        internal override int Add(TweenerCore<int, int, NoOptions> t, int a, int b) { return a + b; }

        internal override void SetChangeValue(TweenerCore<int, int, NoOptions> t) { t.changeValue = t.endValue - t.startValue; }

        internal override float Distance(TweenerCore<int, int, NoOptions> t) { return Math.Abs(t.changeValue); }

        internal override void Apply(TweenerCore<int, int, NoOptions> t, float time, int increments)
        {
            t.setter((int)Math.Round(t.startValue + t.changeValue * (increments + (double)t.EasedAt(time))));
        }
    }

    internal sealed class Vector2Plugin : TweenPlugin<Vector2, Vector2, VectorOptions>
    {
        internal static readonly Vector2Plugin Instance = new Vector2Plugin();

        internal override Vector2 ToStartValue(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 value) { return value; }

        internal override Vector2 Add(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 a, Vector2 b) { return a + b; }

        internal override void SetChangeValue(TweenerCore<Vector2, Vector2, VectorOptions> t)
        {
            Vector2 change = t.endValue - t.startValue;
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.X:
                    change.y = 0f;
                    break;
                case AxisConstraint.Y:
                    change.x = 0f;
                    break;
            }
            t.changeValue = change;
        }

        internal override float Distance(TweenerCore<Vector2, Vector2, VectorOptions> t) { return t.changeValue.magnitude; }

        internal override void Apply(TweenerCore<Vector2, Vector2, VectorOptions> t, float time, int increments)
        {
            float e = increments + t.EasedAt(time);
            Vector2 v = t.startValue + t.changeValue * e;
            if (t.plugOptions.snapping)
            {
                v.x = (float)Math.Round(v.x);
                v.y = (float)Math.Round(v.y);
            }
            if (t.plugOptions.axisConstraint != AxisConstraint.None)
            {
                Vector2 current = t.getter();
                if (t.plugOptions.axisConstraint == AxisConstraint.X)
                {
                    current.x = v.x;
                }
                else if (t.plugOptions.axisConstraint == AxisConstraint.Y)
                {
                    current.y = v.y;
                }
                v = current;
            }
            t.setter(v);
        }
    }

    internal sealed class Vector3Plugin : TweenPlugin<Vector3, Vector3, VectorOptions>
    {
        internal static readonly Vector3Plugin Instance = new Vector3Plugin();

        internal override Vector3 ToStartValue(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 value) { return value; }

        internal override Vector3 Add(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 a, Vector3 b) { return a + b; }

        internal override void SetChangeValue(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            Vector3 change = t.endValue - t.startValue;
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.X:
                    change = new Vector3(change.x, 0f, 0f);
                    break;
                case AxisConstraint.Y:
                    change = new Vector3(0f, change.y, 0f);
                    break;
                case AxisConstraint.Z:
                    change = new Vector3(0f, 0f, change.z);
                    break;
            }
            t.changeValue = change;
        }

        internal override float Distance(TweenerCore<Vector3, Vector3, VectorOptions> t) { return t.changeValue.magnitude; }

        internal override void Apply(TweenerCore<Vector3, Vector3, VectorOptions> t, float time, int increments)
        {
            float e = increments + t.EasedAt(time);
            Vector3 v = t.startValue + t.changeValue * e;
            if (t.plugOptions.snapping)
            {
                v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            }
            if (t.plugOptions.axisConstraint != AxisConstraint.None)
            {
                // Only the constrained axis moves; the others keep whatever they are now.
                Vector3 current = t.getter();
                switch (t.plugOptions.axisConstraint)
                {
                    case AxisConstraint.X:
                        current.x = v.x;
                        break;
                    case AxisConstraint.Y:
                        current.y = v.y;
                        break;
                    case AxisConstraint.Z:
                        current.z = v.z;
                        break;
                }
                v = current;
            }
            t.setter(v);
        }
    }

    internal sealed class ColorPlugin : TweenPlugin<Color, Color, ColorOptions>
    {
        internal static readonly ColorPlugin Instance = new ColorPlugin();

        internal override Color ToStartValue(TweenerCore<Color, Color, ColorOptions> t, Color value) { return value; }

        internal override Color Add(TweenerCore<Color, Color, ColorOptions> t, Color a, Color b) { return a + b; }

        internal override void SetChangeValue(TweenerCore<Color, Color, ColorOptions> t) { t.changeValue = t.endValue - t.startValue; }

        internal override float Distance(TweenerCore<Color, Color, ColorOptions> t)
        {
            Color c = t.changeValue;
            return (float)Math.Sqrt(c.r * c.r + c.g * c.g + c.b * c.b + c.a * c.a);
        }

        internal override void Apply(TweenerCore<Color, Color, ColorOptions> t, float time, int increments)
        {
            float e = increments + t.EasedAt(time);
            Color c = t.startValue + t.changeValue * e;
            if (t.plugOptions.alphaOnly)
            {
                Color current = t.getter();
                current.a = c.a;
                c = current;
            }
            t.setter(c);
        }
    }

    // Rotation tweens: values are Euler angles; the setter takes a Quaternion.
    internal sealed class QuaternionPlugin : TweenPlugin<Quaternion, Vector3, QuaternionOptions>
    {
        internal static readonly QuaternionPlugin Instance = new QuaternionPlugin();

        internal override Vector3 ToStartValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Quaternion value)
        {
            t.plugOptions.startRotation = value;
            return value.eulerAngles;
        }

        internal override Vector3 Add(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Vector3 a, Vector3 b)
        {
            return a + b;
        }

        internal override void SetChangeValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            switch (t.plugOptions.rotateMode)
            {
                case RotateMode.Fast:
                    {
                        // Each axis turns the short way round.
                        Vector3 d = t.endValue - t.startValue;
                        t.changeValue = new Vector3(ShortAngle(d.x), ShortAngle(d.y), ShortAngle(d.z));
                        break;
                    }
                case RotateMode.FastBeyond360:
                    t.changeValue = t.endValue - t.startValue;
                    break;
                default:
                    // The *AxisAdd modes turn by the end value itself.
                    t.changeValue = t.isRelative ? t.endValue - t.startValue : t.endValue;
                    break;
            }
        }

        private static float ShortAngle(float degrees)
        {
            float d = degrees % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }

        internal override float Distance(TweenerCore<Quaternion, Vector3, QuaternionOptions> t) { return t.changeValue.magnitude; }

        internal override void Apply(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, float time, int increments)
        {
            float e = increments + t.EasedAt(time);
            switch (t.plugOptions.rotateMode)
            {
                case RotateMode.LocalAxisAdd:
                    t.setter(t.plugOptions.startRotation * Quaternion.Euler(t.changeValue * e));
                    break;
                case RotateMode.WorldAxisAdd:
                    t.setter(Quaternion.Euler(t.changeValue * e) * t.plugOptions.startRotation);
                    break;
                default:
                    t.setter(Quaternion.Euler(t.startValue + t.changeValue * e));
                    break;
            }
        }
    }

    // Paths of points (shakes and punches): endValue holds offsets from the start, the last one zero, so the
    // tween ends where it started; each leg is eased on its own.
    internal sealed class Vector3ArrayPlugin : TweenPlugin<Vector3, Vector3[], Vector3ArrayOptions>
    {
        internal static readonly Vector3ArrayPlugin Instance = new Vector3ArrayPlugin();

        internal override Vector3[] ToStartValue(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t, Vector3 value)
        {
            return new[] { value };
        }

        internal override Vector3[] Add(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t, Vector3[] a, Vector3[] b)
        {
            Vector3[] result = new Vector3[b.Length];
            for (int i = 0; i < b.Length; i++)
            {
                result[i] = a[0] + b[i];
            }
            return result;
        }

        internal override void SetChangeValue(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t)
        {
            t.changeValue = t.endValue;
        }

        internal override float Distance(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t)
        {
            float d = 0f;
            Vector3 prev = t.startValue[0];
            for (int i = 0; i < t.endValue.Length; i++)
            {
                d += (t.endValue[i] - prev).magnitude;
                prev = t.endValue[i];
            }
            return d;
        }

        internal override void Apply(TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t, float time, int increments)
        {
            Vector3[] points = t.endValue;
            float[] legs = t.plugOptions.durations;
            float total = 0f;
            for (int i = 0; i < legs.Length; i++)
            {
                total += legs[i];
            }
            float scale = total > 0f ? t.duration / total : 0f;
            Vector3 from = t.startValue[0];
            Vector3 v = points[points.Length - 1];
            float legStart = 0f;
            for (int i = 0; i < points.Length; i++)
            {
                float legDuration = legs[i] * scale;
                if (time < legStart + legDuration || i == points.Length - 1)
                {
                    float fraction = legDuration > 0f
                        ? EaseCurves.Evaluate(t.easeType, time - legStart, legDuration, t.easeOvershootOrAmplitude, t.easePeriod)
                        : 1f;
                    v = from + (points[i] - from) * fraction;
                    break;
                }
                from = points[i];
                legStart += legDuration;
            }
            if (t.plugOptions.snapping)
            {
                v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            }
            t.setter(v);
        }
    }
}
