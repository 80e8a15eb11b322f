// Stand-in for DOTween (DG.Tweening): Tween (the timing core: delay, loops, direction, easing, callbacks),
// Tweener (a tween of one value) and the small enums and delegates the tweens use.
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public enum AxisConstraint
    {
        None = 0,
        X = 2,
        Y = 4,
        Z = 8,
        W = 16
    }

    public abstract class Tween
    {
        private const double Epsilon = 1e-5;

        // Multiplies this tween's speed (with DOTween.timeScale).
        public float timeScale = 1f;

        internal object target;

        internal TweenCallback onStart;
        internal TweenCallback onPlay;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;
        internal TweenCallback onRewind;

        internal float delay;
        internal float elapsedDelay;
        internal bool delayComplete;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = DOTween.defaultEaseType;
        internal float easeOvershootOrAmplitude = 1.70158f;
        internal float easePeriod;
        internal bool isRelative;
        internal bool isSpeedBased;
        internal bool isFrom;
        internal bool autoKill = true;
        internal bool isIndependentUpdate;

        internal bool active;
        internal bool isPlaying;
        internal bool isBackwards;
        internal bool isComplete;
        internal bool startupDone;
        internal bool playedOnce;
        internal int completedLoops;
        internal float position;
        internal Sequence sequenceParent;
        internal int creationFrame;

        // Reads the start values and works out what the tween changes; false when it cannot run (its target is gone).
        internal abstract bool Startup();

        // Shows the tween at local time 'time' (0..duration, Yoyo already folded) of loop number 'loopIndex'.
        internal abstract void ApplyAt(float time, int loopIndex);

        internal bool TargetIsGone()
        {
            // Unity's null: a destroyed target compares equal to null while the reference is still held.
            Object unityTarget = target as Object;
            return unityTarget is not null && unityTarget == null;
        }

        internal float FullPosition
        {
            get { return completedLoops * duration + position; }
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        // Yoyo loops play every second loop backwards.
        internal void Render(float time, int loopIndex)
        {
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                time = duration - time;
            }
            ApplyAt(time, loopIndex);
        }

        internal float EasedAt(float time)
        {
            return EaseCurves.Evaluate(easeType, time, duration, easeOvershootOrAmplitude, easePeriod);
        }

        // One step of playing time, as the ticker gives it (delay first, then the tween itself).
        internal void Advance(float dt)
        {
            if (!active || !isPlaying)
            {
                return;
            }
            if (!delayComplete)
            {
                if (isBackwards)
                {
                    return;
                }
                elapsedDelay += dt;
                if (elapsedDelay < delay - Epsilon)
                {
                    return;
                }
                dt = elapsedDelay > delay ? elapsedDelay - delay : 0f;
                elapsedDelay = delay;
                delayComplete = true;
            }
            float to = isBackwards ? FullPosition - dt : FullPosition + dt;
            if (GotoCore(to, true) && autoKill && sequenceParent == null)
            {
                DOTween.KillTween(this, false);
            }
        }

        // Moves the tween to 'to' seconds (loops included, delay excluded), applies the value and fires the
        // callbacks that this move crosses. Returns true when it has just reached its end.
        internal bool GotoCore(float to, bool fromUpdate)
        {
            if (!startupDone)
            {
                if (!DoStartup())
                {
                    return false;
                }
            }
            if (!playedOnce && fromUpdate)
            {
                playedOnce = true;
                if (onStart != null)
                {
                    onStart();
                    if (!active)
                    {
                        return false;
                    }
                }
                if (onPlay != null)
                {
                    onPlay();
                    if (!active)
                    {
                        return false;
                    }
                }
            }

            bool wasAtStart = position <= 0f && completedLoops == 0;
            bool wasComplete = isComplete;

            if (to < 0f)
            {
                to = 0f;
            }
            if (duration <= 0f)
            {
                // An empty tween is at its end as soon as it moves.
                completedLoops = to > 0f || fromUpdate && !isBackwards ? (loops < 0 ? 1 : loops) : 0;
                position = 0f;
                isComplete = completedLoops > 0;
            }
            else
            {
                // Frame times are sums of floats: a position within a hair of a loop's end counts as the end.
                double ratio = (double)to / duration;
                double nearest = System.Math.Round(ratio);
                if (System.Math.Abs(ratio - nearest) < Epsilon)
                {
                    ratio = nearest;
                }
                int newLoops = (int)System.Math.Floor(ratio);
                float newPosition = (float)((ratio - newLoops) * duration);
                if (loops >= 0 && newLoops >= loops)
                {
                    newLoops = loops;
                    newPosition = 0f;
                }
                completedLoops = newLoops;
                position = newPosition;
                isComplete = loops >= 0 && completedLoops >= loops;
            }

            // At a loop boundary the tween shows the end of the loop just finished.
            if (position <= 0f && completedLoops > 0)
            {
                Render(duration, completedLoops - 1);
            }
            else
            {
                Render(position, completedLoops);
            }
            if (!active)
            {
                return false;
            }

            bool atStart = position <= 0f && completedLoops == 0;
            if (isPlaying)
            {
                if (!isBackwards && isComplete)
                {
                    isPlaying = false;
                }
                else if (isBackwards && atStart)
                {
                    isPlaying = false;
                }
            }

            if (onUpdate != null)
            {
                onUpdate();
                if (!active)
                {
                    return false;
                }
            }
            if (atStart && !wasAtStart && onRewind != null)
            {
                onRewind();
                if (!active)
                {
                    return false;
                }
            }
            if (isComplete && !wasComplete)
            {
                if (onComplete != null)
                {
                    onComplete();
                    if (!active)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        internal bool DoStartup()
        {
            if (TargetIsGone() || !Startup())
            {
                DOTween.KillTween(this, false);
                return false;
            }
            startupDone = true;
            return true;
        }
    }

    // A tween of one value; TweenerCore<T1, T2, TPlugOptions> (DG.Tweening.Core) is the concrete kind.
    public abstract class Tweener : Tween
    {
        // From(): the given end value becomes the start and the current value the end; applied at once.
        internal abstract void SetFrom(bool relative);
    }
}
