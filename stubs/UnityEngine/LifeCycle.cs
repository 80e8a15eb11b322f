// Part of the engine stand-in: finds the life-cycle methods of a script class by reflection (public or not,
// declared on the class or a base class; the most derived one wins), cached per type, and calls them,
// logging a thrown exception with Debug.LogError and carrying on, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class LifeCycle
    {
        internal sealed class Info
        {
            public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDisable, OnDestroy;
        }

        private static readonly Dictionary<Type, Info> infos = new Dictionary<Type, Info>();

        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Info GetInfo(Type type)
        {
            Info info;
            if (infos.TryGetValue(type, out info)) return info;
            info = new Info
            {
                Awake = Find(type, "Awake"),
                OnEnable = Find(type, "OnEnable"),
                Start = Find(type, "Start"),
                Update = Find(type, "Update"),
                FixedUpdate = Find(type, "FixedUpdate"),
                LateUpdate = Find(type, "LateUpdate"),
                OnGUI = Find(type, "OnGUI"),
                OnDisable = Find(type, "OnDisable"),
                OnDestroy = Find(type, "OnDestroy")
            };
            infos[type] = info;
            return info;
        }

        internal static MethodInfo Find(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition) return m;
                }
            }
            return null;
        }

        internal static void Bind(MonoBehaviour mb)
        {
            Info info = GetInfo(mb.GetType());
            mb.m_Info = info;
            mb.m_Update = MakeAction(mb, info.Update);
            mb.m_FixedUpdate = MakeAction(mb, info.FixedUpdate);
            mb.m_LateUpdate = MakeAction(mb, info.LateUpdate);
            mb.m_OnGUI = MakeAction(mb, info.OnGUI);
        }

        private static Action MakeAction(MonoBehaviour mb, MethodInfo m)
        {
            if (m == null || m.ReturnType != typeof(void)) return null;
            return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
        }

        // Calls a message; an IEnumerator result (e.g. IEnumerator Start) is run as a coroutine.
        internal static void Call(MonoBehaviour mb, MethodInfo m)
        {
            if (m == null) return;
            object result;
            try
            {
                result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Report(e, mb, m.Name);
                return;
            }
            IEnumerator routine = result as IEnumerator;
            // Any message whose result is an IEnumerator is started as a coroutine here, Awake and
            // OnEnable included, whereas Unity runs only some messages, such as Start, as
            // coroutines and rejects an IEnumerator Awake.
            if (routine != null && mb.m_GameObject.activeInHierarchy && !mb.m_Destroyed) Coroutine.Start(mb, routine);
        }

        internal static void Call(MonoBehaviour mb, Action a, string what)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Report(e, mb, what);
            }
        }

        internal static void Report(Exception e, Object context, string what)
        {
            string where = context == null ? what : context.GetType().Name + "." + what + " on '" + context.name + "'";
            // A thrown exception becomes a single LogError string built from its type, message,
            // the script and method name, and the object name, so the exception object itself is
            // not logged as it is for script exceptions in Unity.
            Debug.LogError(e.GetType().Name + ": " + e.Message + " (in " + where + ")" + Debug.StackTop(e));
        }
    }

    // SendMessage/BroadcastMessage/StartCoroutine(string) by reflection on every script of a GameObject.
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static MethodInfo[] Lookup(Type type, string name)
        {
            MethodInfo[] found;
            if (cache.TryGetValue((type, name), out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            HashSet<string> seen = new HashSet<string>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(All))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                    string sig = m.GetParameters().Length == 0 ? "" : m.GetParameters()[0].ParameterType.FullName;
                    if (seen.Add(sig)) list.Add(m);
                }
            }
            found = list.ToArray();
            cache[(type, name)] = found;
            return found;
        }

        // The class nearest the script's own type that declares the name wins, as in Unity: its method taking the
        // value, else its parameterless one (which ignores the value).
        private static MethodInfo Choose(MethodInfo[] methods, object value)
        {
            int i = 0;
            while (i < methods.Length)
            {
                Type declaring = methods[i].DeclaringType;
                MethodInfo none = null, taking = null;
                for (; i < methods.Length && methods[i].DeclaringType == declaring; i++)
                {
                    MethodInfo m = methods[i];
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                    {
                        if (none == null) none = m;
                        continue;
                    }
                    Type pt = ps[0].ParameterType;
                    if (taking == null && (value == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(value))) taking = m;
                }
                if (taking != null) return taking;
                if (none != null) return none;
            }
            foreach (MethodInfo m in methods)
            {
                if (value == null) return m;
            }
            return null;
        }

        private static object[] Args(MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0) return null;
            Type pt = ps[0].ParameterType;
            if (value == null && pt.IsValueType) value = Activator.CreateInstance(pt);
            return new object[] { value };
        }

        // Returns true if some script of the object had the method. Inactive objects get nothing.
        internal static bool Send(GameObject go, string methodName, object value)
        {
            if (Object.IsNull(go) || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                MethodInfo m = Choose(Lookup(mb.GetType(), methodName), value);
                if (m == null) continue;
                any = true;
                object result = null;
                try
                {
                    result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, Args(m, value), null);
                }
                catch (Exception e)
                {
                    LifeCycle.Report(e, mb, methodName);
                }
                IEnumerator routine = result as IEnumerator;
                if (routine != null && !mb.m_Destroyed && go.activeInHierarchy) Coroutine.Start(mb, routine);
            }
            return any;
        }

        internal static IEnumerator InvokeForEnumerator(MonoBehaviour mb, string methodName, object value)
        {
            MethodInfo m = Choose(Lookup(mb.GetType(), methodName), value);
            if (m == null) return null;
            return (IEnumerator)m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, Args(m, value), null);
        }
    }
}
