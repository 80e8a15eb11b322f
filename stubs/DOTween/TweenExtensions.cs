// Stand-in for DOTween (DG.Tweening): TweenExtensions, the controls of a running tween (Kill, Pause, Play,
// PlayForward/Backwards, Complete, Rewind, Goto) and its queries (IsActive, IsPlaying, IsComplete, Duration).
// A killed tween ignores them all.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // complete: jump to the end first (fires OnComplete).
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.sequenceParent != null)
            {
                return;
            }
            DOTween.KillTween(t, complete);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.sequenceParent == null)
            {
                t.isPlaying = false;
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.sequenceParent == null)
            {
                Resume(t);
            }
            return t;
        }

        public static void PlayForward(this Tween t)
        {
            if (t != null && t.active && t.sequenceParent == null)
            {
                t.isBackwards = false;
                Resume(t);
            }
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t != null && t.active && t.sequenceParent == null)
            {
                t.isBackwards = true;
                Resume(t);
            }
        }

        private static void Resume(Tween t)
        {
            bool atEnd = t.isBackwards ? t.FullPosition <= 0f : t.isComplete;
            if (atEnd || t.isPlaying)
            {
                return;
            }
            t.isPlaying = true;
            if (t.playedOnce && t.onPlay != null)
            {
                t.onPlay();
            }
        }

        // Jumps to the end (fires OnComplete) and, unless SetAutoKill(false), kills the tween. No effect on
        // endless loops.
        public static void Complete(this Tween t)
        {
            if (t == null || !t.active || t.sequenceParent != null || t.loops < 0)
            {
                return;
            }
            t.delayComplete = true;
            t.elapsedDelay = t.delay;
            t.GotoCore(t.FullDuration, false);
            if (t.active && t.autoKill)
            {
                DOTween.KillTween(t, false);
            }
        }

        // Back to the start, paused (fires OnRewind).
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.sequenceParent != null)
            {
                return;
            }
            bool wasAtStart = t.FullPosition <= 0f;
            t.isPlaying = false;
            t.GotoCore(0f, false);
            if (!t.active)
            {
                return;
            }
            if (includeDelay)
            {
                t.elapsedDelay = 0f;
                t.delayComplete = t.delay <= 0f;
            }
            if (wasAtStart && t.onRewind != null)
            {
                t.onRewind();
            }
        }

        // Sends the tween to 'to' seconds (loops included), skipping any delay; it is paused there unless andPlay.
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || !t.active || t.sequenceParent != null)
            {
                return;
            }
            t.delayComplete = true;
            t.elapsedDelay = t.delay;
            t.isPlaying = andPlay;
            t.GotoCore(to, false);
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.isComplete;
        }

        // Seconds of one loop, or of all loops (infinity for endless loops); delays are not counted.
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active)
            {
                return 0f;
            }
            return includeLoops ? t.FullDuration : t.duration;
        }
    }
}
