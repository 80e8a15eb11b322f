// Stand-in for DOTween (DG.Tweening): the DOTween entry point (To, Shake, Sequence, Kill, timeScale) and the
// hidden ticker object that advances every playing tween once a frame, in safe mode as DOTween is by default.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Multiplies the speed of every tween.
        public static float timeScale = 1f;

        internal const Ease defaultEaseType = Ease.OutQuad;

        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenTicker ticker;
        private static bool resetHooked;

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Register(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, FloatPlugin.Instance));
        }

        public static TweenerCore<double, double, NoOptions> To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
        {
            return Register(new TweenerCore<double, double, NoOptions>(getter, setter, endValue, duration, DoublePlugin.Instance));
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Register(new TweenerCore<int, int, NoOptions>(getter, setter, endValue, duration, IntPlugin.Instance));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Register(new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, Vector2Plugin.Instance));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Register(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, Vector3Plugin.Instance));
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Register(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, ColorPlugin.Instance));
        }

        // Shakes a value around where it is when the tween starts, with a strength that fades to nothing; it
        // ends where it started. vibrato: shakes per second; randomness: degrees of spread between shakes.
        public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return ShakeTween(getter, setter, duration, strength, vibrato, randomness, fadeOut);
        }

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        // Kills the tweens whose target is targetOrId; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            int killed = 0;
            Tween[] snapshot = tweens.ToArray();
            for (int i = 0; i < snapshot.Length; i++)
            {
                Tween t = snapshot[i];
                // Only the tween's target is matched here; DOTween's own Kill also kills the
                // tweens whose id equals targetOrId.
                if (t.active && t.sequenceParent == null && Equals(t.target, targetOrId))
                {
                    KillTween(t, complete);
                    killed++;
                }
            }
            return killed;
        }

        internal static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> ShakeTween(DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            int count = Mathf.Max(2, (int)(vibrato * duration));
            Vector3[] offsets = new Vector3[count];
            float[] legs = new float[count];
            float angle = Random.Range(0f, 360f);
            float side = 1f;
            float spread = Mathf.Clamp01(randomness / 180f);
            for (int i = 0; i < count; i++)
            {
                legs[i] = 1f;
                if (i == count - 1)
                {
                    offsets[i] = Vector3.zero;
                    break;
                }
                float strengthLeft = fadeOut ? (count - 1 - i) / (float)(count - 1) : 1f;
                float rad = angle * Mathf.Deg2Rad;
                float z = side * Random.Range(1f - spread, 1f) * strength.z;
                offsets[i] = new Vector3(Mathf.Cos(rad) * strength.x, Mathf.Sin(rad) * strength.y, z) * strengthLeft;
                // The next shake goes roughly the other way.
                angle += 180f + Random.Range(-randomness, randomness);
                side = -side;
            }
            TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t =
                new TweenerCore<Vector3, Vector3[], Vector3ArrayOptions>(getter, setter, offsets, duration, Vector3ArrayPlugin.Instance);
            t.plugOptions.durations = legs;
            t.isRelative = true;
            return Register(t);
        }

        internal static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> PunchTween(DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            Vector3 punch, float duration, int vibrato, float elasticity)
        {
            int count = Mathf.Max(2, (int)(vibrato * duration));
            Vector3[] offsets = new Vector3[count];
            float[] legs = new float[count];
            float back = Mathf.Clamp01(elasticity);
            for (int i = 0; i < count; i++)
            {
                legs[i] = 1f;
                float strengthLeft = (count - 1 - i) / (float)(count - 1);
                if (i == count - 1)
                {
                    offsets[i] = Vector3.zero;
                }
                else if (i == 0)
                {
                    offsets[i] = punch;
                }
                else if (i % 2 == 1)
                {
                    offsets[i] = -punch * back * strengthLeft;
                }
                else
                {
                    offsets[i] = punch * strengthLeft;
                }
            }
            TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> t =
                new TweenerCore<Vector3, Vector3[], Vector3ArrayOptions>(getter, setter, offsets, duration, Vector3ArrayPlugin.Instance);
            t.plugOptions.durations = legs;
            t.isRelative = true;
            return Register(t);
        }

        internal static T Register<T>(T t) where T : Tween
        {
            if (!resetHooked)
            {
                Engine.OnReset += Clear;
                resetHooked = true;
            }
            if (ticker == null)
            {
                GameObject go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(go);
                ticker = go.AddComponent<DOTweenTicker>();
            }
            t.active = true;
            t.isPlaying = true;
            // The frame it is made in (between frames: the one just run); it first moves in the frame after.
            t.creationFrame = Engine.InFrame ? Time.frameCount : Time.frameCount - 1;
            tweens.Add(t);
            return t;
        }

        internal static void KillTween(Tween t, bool complete)
        {
            if (!t.active)
            {
                return;
            }
            if (complete && t.loops >= 0)
            {
                t.delayComplete = true;
                t.GotoCore(t.FullDuration, false);
                if (!t.active)
                {
                    return;
                }
            }
            t.active = false;
            t.isPlaying = false;
            Sequence s = t as Sequence;
            if (s != null)
            {
                s.KillNested();
            }
            if (t.onKill != null)
            {
                // DOTween's safe mode: an error inside the kill callback is a warning, and the tweens go on.
                try { t.onKill(); }
                catch (System.Exception e) { Debug.LogWarning("DOTween: an error inside a tween's OnKill was taken care of: " + e.Message); }
            }
        }

        // Once a frame: advances each playing tween made before this frame by the frame's time (scaled, or
        // unscaled after SetUpdate(true)) times DOTween.timeScale and its own timeScale.
        internal static void Tick()
        {
            int frame = Time.frameCount;
            int count = tweens.Count;
            try
            {
                for (int i = 0; i < count; i++)
                {
                    Tween t = tweens[i];
                    if (!t.active || t.sequenceParent != null || !t.isPlaying || t.creationFrame >= frame)
                    {
                        continue;
                    }
                    if (t.TargetIsGone())
                    {
                        KillTween(t, false);
                        continue;
                    }
                    float dt = t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                    try
                    {
                        t.Advance(dt * timeScale * t.timeScale);
                    }
                    catch (System.Exception e)
                    {
                        // DOTween's safe mode (its default): a tween whose getter, setter or callback throws is killed,
                        // with a warning, and the others play on.
                        Debug.LogWarning("DOTween safe mode killed a tween that threw " + e.GetType().Name + ": " + e.Message);
                        KillTween(t, false);
                    }
                }
            }
            finally
            {
                tweens.RemoveAll(IsGone);
            }
        }

        private static bool IsGone(Tween t)
        {
            return !t.active || t.sequenceParent != null;
        }

        // Engine.Reset: the tweens of the old world go with it, without callbacks.
        private static void Clear()
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                tweens[i].active = false;
                tweens[i].isPlaying = false;
            }
            tweens.Clear();
            ticker = null;
        }
    }

    /// <summary>
    /// This ticker has only an Update, so every tween advances in Update. DOTween's own component
    /// also ticks in LateUpdate and FixedUpdate for tweens set to those update types.
    /// </summary>
    internal sealed class DOTweenTicker : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Tick();
        }
    }
}
