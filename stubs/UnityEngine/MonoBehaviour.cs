// Stand-in for UnityEngine.MonoBehaviour: the base of scripts. The engine finds Awake/OnEnable/Start/FixedUpdate/
// Update/LateUpdate/OnGUI/OnDisable/OnDestroy by reflection (private ones too) and calls them; coroutines run per frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_Running;       // OnEnable has run and OnDisable has not
        internal bool m_Registered;
        internal LifeCycle.Info m_Info;
        internal System.Action m_Update, m_FixedUpdate, m_LateUpdate, m_OnGUI;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (m_GameObject == null || !m_GameObject.activeInHierarchy || m_GameObject.m_IsAsset || m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Messages.InvokeForEnumerator(this, methodName, value);
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            Coroutine c = StartCoroutine(routine);
            if (c != null) c.m_MethodName = methodName;
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutine.Stop(this, c => c.m_Routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutine.Stop(this, c => c == routine);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutine.Stop(this, c => c.m_MethodName == methodName);
        }
    }

    // ---- Yield instructions ----

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float waitUntil;

        public WaitForSecondsRealtime(float time)
        {
            waitUntil = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting { get { return Time.realtimeSinceStartup < waitUntil; } }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly System.Func<bool> predicate;

        public WaitUntil(System.Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly System.Func<bool> predicate;

        public WaitWhile(System.Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress here jumps from 0 to 1 when isDone is set; Unity reports fractions in between
        /// while an operation is loading.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }
    }
}
