// Stand-in for UnityEngine.Coroutine and the coroutine scheduler: a coroutine runs to its first yield at once,
// then resumes each frame after Update (yield null or any other value: next frame; WaitForSeconds: scaled game
// time; nested IEnumerator/Coroutine: when that one ends; CustomYieldInstruction/AsyncOperation/objects with an
// isDone property: when done) or after LateUpdate (WaitForEndOfFrame). It stops when its object is deactivated
// or destroyed, or by StopCoroutine/StopAllCoroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        private enum Wait
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            Routine,
            Custom,
            IsDone
        }

        internal static readonly List<Coroutine> running = new List<Coroutine>();
        private static readonly Dictionary<Type, PropertyInfo> isDoneProps = new Dictionary<Type, PropertyInfo>();
        internal static bool inEndOfFramePass;

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        private Coroutine m_Child;        // nested routine this one waits for (stopped together)
        private Coroutine m_Waiter;       // the routine waiting for this one
        private Wait m_Wait;
        private int m_Frame;
        private float m_Until;
        private object m_WaitObject;

        private Coroutine()
        {
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine };
            running.Add(c);
            c.Step();
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.m_Done && c.m_Owner == (object)owner && match(c)) c.Kill();
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.m_Owner == (object)owner) c.Kill();
            }
        }

        private void Kill()
        {
            m_Done = true;
            if (m_Child != null && !m_Child.m_Done) m_Child.Kill();
        }

        private bool OwnerAlive
        {
            get { return !m_Owner.m_Destroyed && m_Owner.m_GameObject != null && m_Owner.m_GameObject.activeInHierarchy; }
        }

        private void Step()
        {
            if (m_Done) return;
            if (!OwnerAlive)
            {
                Kill();
                return;
            }
            bool more;
            try
            {
                more = m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                LifeCycle.Report(e, m_Owner, "coroutine");
                more = false;
            }
            if (!more)
            {
                m_Done = true;
                // The routine that waited for this one goes on at once.
                Coroutine w = m_Waiter;
                m_Waiter = null;
                if (w != null && !w.m_Done && w.m_Child == this && !inEndOfFramePass) w.Step();
                return;
            }
            Park(m_Routine.Current);
        }

        private void Park(object y)
        {
            m_Frame = Time.frameCount;
            m_Child = null;
            m_WaitObject = null;
            if (y == null)
            {
                m_Wait = Wait.NextFrame;
            }
            else if (y is WaitForSeconds)
            {
                m_Wait = Wait.Seconds;
                m_Until = Time.time + ((WaitForSeconds)y).m_Seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                m_Wait = Wait.EndOfFrame;
                if (inEndOfFramePass) m_Frame++;
            }
            else if (y is Coroutine)
            {
                m_Wait = Wait.Routine;
                m_Child = (Coroutine)y;
                if (!m_Child.m_Done) m_Child.m_Waiter = this;
            }
            else if (y is CustomYieldInstruction)
            {
                m_Wait = Wait.Custom;
                m_WaitObject = y;
            }
            else if (y is IEnumerator)
            {
                m_Wait = Wait.Routine;
                m_Child = OwnerAlive ? Start(m_Owner, (IEnumerator)y) : null;
                if (m_Child != null && !m_Child.m_Done) m_Child.m_Waiter = this;
            }
            else if (IsDoneProperty(y.GetType()) != null)
            {
                m_Wait = Wait.IsDone;
                m_WaitObject = y;
            }
            else
            {
                m_Wait = Wait.NextFrame;
            }
        }

        private static PropertyInfo IsDoneProperty(Type t)
        {
            PropertyInfo p;
            if (!isDoneProps.TryGetValue(t, out p))
            {
                p = t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.PropertyType != typeof(bool)) p = null;
                isDoneProps[t] = p;
            }
            return p;
        }

        private bool Ready(bool endOfFrame)
        {
            switch (m_Wait)
            {
                case Wait.EndOfFrame:
                    return endOfFrame && Time.frameCount >= m_Frame;
                case Wait.NextFrame:
                    return !endOfFrame && Time.frameCount > m_Frame;
                case Wait.Seconds:
                    return !endOfFrame && Time.frameCount > m_Frame && Time.time >= m_Until;
                case Wait.Routine:
                    return !endOfFrame && (m_Child == null || m_Child.m_Done);
                case Wait.Custom:
                    if (endOfFrame || Time.frameCount <= m_Frame) return false;
                    try
                    {
                        return !((CustomYieldInstruction)m_WaitObject).keepWaiting;
                    }
                    catch (Exception e)
                    {
                        LifeCycle.Report(e, m_Owner, "coroutine wait");
                        return true;
                    }
                case Wait.IsDone:
                    return !endOfFrame && Time.frameCount > m_Frame && (bool)IsDoneProperty(m_WaitObject.GetType()).GetValue(m_WaitObject);
            }
            return false;
        }

        // One pass over the coroutines that were waiting when the pass began.
        internal static void RunPass(bool endOfFrame)
        {
            inEndOfFramePass = endOfFrame;
            int count = running.Count;
            for (int i = 0; i < count && i < running.Count; i++)
            {
                Coroutine c = running[i];
                if (c.m_Done) continue;
                if (!c.OwnerAlive)
                {
                    c.Kill();
                    continue;
                }
                if (c.Ready(endOfFrame)) c.Step();
            }
            inEndOfFramePass = false;
        }

        internal static void Compact()
        {
            running.RemoveAll(c => c.m_Done);
        }
    }
}
