// Stand-in for DOTween (DG.Tweening): Sequence, a tween that plays other tweens and callbacks at set times on
// its own timeline (Append, Join, Insert, AppendInterval, AppendCallback).
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            internal float at;
            internal Tween tween;
            internal TweenCallback callback;
            internal bool fired;
        }

        // Kept ordered by start time (insertion order among equal times).
        private readonly List<Item> items = new List<Item>();
        private float lastInsertAt;
        private float lastTime;
        private int lastLoop;

        internal Sequence()
        {
        }

        internal void AddTween(float at, Tween t)
        {
            // A tween refused here (null, killed, already nested, this sequence itself, or a
            // sequence that has started) is dropped without any message; DOTween refuses such adds
            // too but logs an error for them.
            if (t == null || !t.active || t.sequenceParent != null || t == this || startupDone)
            {
                return;
            }
            t.sequenceParent = this;
            // The nested tween's delay becomes part of its place on the timeline.
            float start = at + t.delay;
            t.delay = 0f;
            t.elapsedDelay = 0f;
            t.delayComplete = true;
            t.isPlaying = true;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            AddItem(new Item { at = start, tween = t });
            float end = start + t.FullDuration;
            if (end > duration)
            {
                duration = end;
            }
            lastInsertAt = at;
        }

        internal void AddCallback(float at, TweenCallback callback)
        {
            if (callback == null || startupDone)
            {
                return;
            }
            AddItem(new Item { at = at, callback = callback });
            if (at > duration)
            {
                duration = at;
            }
        }

        internal void AddInterval(float interval)
        {
            if (startupDone)
            {
                return;
            }
            lastInsertAt = duration;
            duration += interval;
        }

        internal float LastInsertAt
        {
            get { return lastInsertAt; }
        }

        private void AddItem(Item item)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > item.at)
            {
                i--;
            }
            items.Insert(i, item);
        }

        internal override bool Startup()
        {
            lastTime = 0f;
            lastLoop = 0;
            return true;
        }

        internal override void ApplyAt(float time, int loopIndex)
        {
            bool forward = loopIndex > lastLoop || loopIndex == lastLoop && time >= lastTime;
            if (loopIndex != lastLoop && loopType != LoopType.Yoyo)
            {
                // A new pass of the timeline: callbacks may fire again.
                for (int i = 0; i < items.Count; i++)
                {
                    items[i].fired = false;
                }
            }
            lastLoop = loopIndex;
            lastTime = time;

            int n = items.Count;
            for (int k = 0; k < n; k++)
            {
                Item item = items[forward ? k : n - 1 - k];
                if (item.callback != null)
                {
                    if (time < item.at)
                    {
                        item.fired = false;
                    }
                    else if (forward && !item.fired)
                    {
                        item.fired = true;
                        item.callback();
                        if (!active)
                        {
                            return;
                        }
                    }
                    continue;
                }
                Tween t = item.tween;
                if (!t.active)
                {
                    continue;
                }
                float local = time - item.at;
                if (local < 0f)
                {
                    // Not reached yet: a tween that already ran goes back to its start; one that never ran
                    // keeps waiting (it reads its start value when reached).
                    if (t.startupDone && t.FullPosition > 0f)
                    {
                        t.isBackwards = true;
                        t.GotoCore(0f, true);
                    }
                    continue;
                }
                float full = t.FullDuration;
                if (local > full)
                {
                    local = full;
                }
                if (t.startupDone && local == t.FullPosition)
                {
                    continue;
                }
                t.isBackwards = !forward;
                t.GotoCore(local, true);
                if (!active)
                {
                    return;
                }
            }
        }

        internal void KillNested()
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].tween != null)
                {
                    DOTween.KillTween(items[i].tween, false);
                }
            }
        }
    }
}
