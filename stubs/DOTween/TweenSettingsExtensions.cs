// Stand-in for DOTween (DG.Tweening): TweenSettingsExtensions, the chained settings and callbacks; each returns
// the tween it was given with its own type, so a chain keeps Tweener / TweenerCore / Sequence.
namespace DG.Tweening
{
    /// <summary>
    /// Stores each chained setting or callback on a tween only while it is active, and returns the
    /// tween it was given so calls can chain; SetLoops, SetDelay, SetRelative, SetSpeedBased and
    /// From also need the tween not yet started. Append, Join, Insert, AppendInterval and
    /// AppendCallback add to a sequence through its AddTween, AddInterval and AddCallback, and
    /// return that sequence.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null && t.active)
            {
                t.autoKill = autoKillOnCompletion;
            }
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null && t.active)
            {
                t.target = target;
            }
            return t;
        }

        // loops: how many times it plays (-1: for ever).
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return SetLoops(t, loops, t == null ? LoopType.Restart : t.loopType);
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.active || t.sequenceParent != null || t.startupDone)
            {
                return t;
            }
            t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return SetEase(t, ease, 1.70158f, 0f);
        }

        // overshoot: how far Back eases go past the end (1.70158 by default); for Elastic eases, the amplitude.
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            return SetEase(t, ease, overshoot, 0f);
        }

        // amplitude and period (seconds, 0 = 0.3 of the duration) of Elastic eases.
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = ease;
                t.easeOvershootOrAmplitude = amplitude;
                t.easePeriod = period;
            }
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && t.active && !t.startupDone && !t.isFrom)
            {
                t.isRelative = isRelative;
            }
            return t;
        }

        // The duration given at creation becomes a speed in units per second.
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (t != null && t.active && !t.startupDone)
            {
                t.isSpeedBased = isSpeedBased;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && t.sequenceParent == null && !t.startupDone)
            {
                t.delay = delay;
                t.elapsedDelay = 0f;
                t.delayComplete = delay <= 0f;
            }
            return t;
        }

        // isIndependentUpdate: run on unscaled time (Time.timeScale does not slow it).
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active)
            {
                t.isIndependentUpdate = isIndependentUpdate;
            }
            return t;
        }

        // The end value given becomes the start, and the current value the end; the start is applied at once.
        public static T From<T>(this T t, bool isRelative = false) where T : Tweener
        {
            if (t != null && t.active && !t.startupDone && t.sequenceParent == null)
            {
                t.SetFrom(isRelative);
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onPlay = action;
            }
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onUpdate = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onKill = action;
            }
            return t;
        }

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onRewind = action;
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.active)
            {
                s.AddTween(s.duration, t);
            }
            return s;
        }

        // Starts at the same time as the tween appended or inserted last.
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && s.active)
            {
                s.AddTween(s.LastInsertAt, t);
            }
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null && s.active)
            {
                s.AddTween(atPosition, t);
            }
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.active)
            {
                s.AddInterval(interval);
            }
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active)
            {
                s.AddCallback(s.duration, callback);
            }
            return s;
        }
    }
}
