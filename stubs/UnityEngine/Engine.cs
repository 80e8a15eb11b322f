// Stand-in for the Unity player loop (host-facing): Engine.RunFrame() runs one frame, Engine.Reset() clears all.
// A frame: pending Start calls, FixedUpdate (as scaled time allows: once at timeScale 1), Update, coroutines,
// pending Start calls again, LateUpdate, OnGUI, WaitForEndOfFrame coroutines, queued destroys, a pending scene load; then
// Time advances 1/60 s.
// Also holds the scene's objects and the life-cycle rules: Awake/OnEnable when a script is added to or activated
// in an active object, Start before its first Update, OnDisable on deactivation, OnDestroy on destruction.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> sceneObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly List<Component> deferred = new List<Component>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static int deferDepth;
        private static bool inFrame;

        // Raised at the end of Reset(), after everything is destroyed, so other stand-ins can clear their statics.
        public static event Action OnReset;

        internal static bool InFrame { get { return inFrame; } }

        // ================= the frame =================

        public static void RunFrame()
        {
            inFrame = true;
            try
            {
                Input.BeginFrame();
                RunStarts();
                // FixedUpdate runs as often as scaled time allows: once a frame at timeScale 1, never at 0.
                Time.fixedAccumulator += Time.deltaTime;
                // This loop runs at most eight steps a frame, and any larger backlog is dropped
                // just below; Unity instead bounds catch-up with Time.maximumDeltaTime.
                for (int steps = 0; steps < 8 && Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-5f; steps++)
                {
                    Dispatch(m => m.m_FixedUpdate);
                    Time.fixedAccumulator -= Time.fixedDeltaTime;
                    RunStarts();
                }
                if (Time.fixedAccumulator < 0f || Time.fixedAccumulator > Time.fixedDeltaTime * 8f) Time.fixedAccumulator = 0f;
                Dispatch(m => m.m_Update);
                Coroutine.RunPass(false);
                // Scripts enabled during Update start before the LateUpdate pass, as Unity starts a script before
                // the first of its update methods.
                RunStarts();
                Dispatch(m => m.m_LateUpdate);
                GUI.shown.Clear();
                Dispatch(m => m.m_OnGUI);
                Coroutine.RunPass(true);
                ProcessDestroyQueue();
                SceneManager.ProcessPending();
                Compact();
                Time.Advance();
                Input.EndFrame();
            }
            finally
            {
                inFrame = false;
            }
        }

        private static void RunStarts()
        {
            if (pendingStart.Count == 0) return;
            MonoBehaviour[] batch = pendingStart.ToArray();
            pendingStart.Clear();
            foreach (MonoBehaviour mb in batch)
            {
                if (mb.m_Started || !mb.m_Running || mb.m_Destroyed) continue;
                mb.m_Started = true;
                LifeCycle.Call(mb, mb.m_Info.Start);
            }
        }

        private static void Dispatch(Func<MonoBehaviour, Action> pick)
        {
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (!mb.m_Running || !mb.m_Started || mb.m_Destroyed) continue;
                Action a = pick(mb);
                if (a == null) continue;
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    LifeCycle.Report(e, mb, a.Method.Name);
                }
            }
        }

        private static void Compact()
        {
            behaviours.RemoveAll(m => m.m_Destroyed || m.m_GameObject.m_IsAsset);
            sceneObjects.RemoveAll(g => g.m_Destroyed || g.m_IsAsset);
            Coroutine.Compact();
        }

        // ================= reset =================

        public static void Reset()
        {
            inFrame = false;
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyGameObject(go);
            }
            Resources.Clear();
            sceneObjects.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            deferred.Clear();
            destroyQueue.Clear();
            Coroutine.running.Clear();
            deferDepth = 0;
            SceneManager.Clear();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Random.InitState(Random.DefaultSeed);
            if (OnReset != null) OnReset();
        }

        // ================= scene membership =================

        internal static void AddToScene(GameObject go)
        {
            if (go.m_InScene) return;
            go.m_InScene = true;
            sceneObjects.Add(go);
        }

        internal static List<GameObject> RootObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in sceneObjects)
            {
                if (!go.m_Destroyed && !go.m_IsAsset && go.m_Transform.m_Parent == null) roots.Add(go);
            }
            return roots;
        }

        // Makes a hierarchy a template (prefab): out of the scene, no life cycle.
        internal static void MarkAsset(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            CollectTree(root, all, false);
            foreach (GameObject go in all)
            {
                go.m_IsAsset = true;
                go.m_InScene = false;
                sceneObjects.Remove(go);
                foreach (Component c in go.m_Components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    mb.m_Running = false;
                    Coroutine.StopAll(mb);
                    pendingStart.Remove(mb);
                }
            }
        }

        internal static void CollectTree(GameObject go, List<GameObject> list, bool activeOnly)
        {
            if (activeOnly && !go.activeInHierarchy) return;
            list.Add(go);
            List<Transform> children = go.m_Transform.m_Children;
            for (int i = 0; i < children.Count; i++) CollectTree(children[i].m_GameObject, list, activeOnly);
        }

        // Objects whose own flag is on, under a root (the root itself always included).
        private static void CollectSelfActive(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            List<Transform> children = go.m_Transform.m_Children;
            for (int i = 0; i < children.Count; i++)
            {
                GameObject c = children[i].m_GameObject;
                if (c.m_ActiveSelf) CollectSelfActive(c, list);
            }
        }

        // ================= components =================

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform)) return go.m_Transform;
            if (type == typeof(RectTransform))
            {
                if (go.m_Transform is RectTransform) return go.m_Transform;
                return ReplaceTransform(go);
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req != null && go.GetComponent(req) == null && !req.IsAbstract) AddComponent(go, req);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            if (c is MonoBehaviour) FillSerializedNulls(c, 0);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !go.m_IsAsset)
            {
                Register(mb);
                if (go.activeInHierarchy) ActivateBehaviour(mb);
            }
            else if (mb == null && !go.m_IsAsset && go.activeInHierarchy)
            {
                ActivateComponent(c);
            }
            return c;
        }

        // As Unity's serializer leaves them on scene and prefab objects, a script's serialised fields are never null:
        // strings are empty, lists and one-dimensional arrays empty, [Serializable] classes new.
        private static void FillSerializedNulls(object o, int depth)
        {
            if (depth > 7) return;
            foreach (System.Reflection.FieldInfo f in Cloner.Fields(o.GetType(), typeof(MonoBehaviour)))
            {
                if ((!f.IsPublic && !Attribute.IsDefined(f, typeof(SerializeField))) || f.GetValue(o) != null) continue;
                Type ft = f.FieldType;
                object v = null;
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                else if (ft.IsClass && !ft.IsAbstract && Attribute.IsDefined(ft, typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    v = Activator.CreateInstance(ft);
                    FillSerializedNulls(v, depth + 1);
                }
                if (v != null) f.SetValue(o, v);
            }
        }

        private static RectTransform ReplaceTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            Transform parent = old.m_Parent;
            int index = parent == null ? -1 : parent.m_Children.IndexOf(old);
            foreach (Transform child in old.m_Children.ToArray()) child.AttachRaw(rt);
            if (parent != null)
            {
                parent.m_Children[index] = rt;
                rt.m_Parent = parent;
            }
            old.m_Parent = null;
            old.m_Destroyed = true;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            rt.MarkDirty();
            return rt;
        }

        internal static void Register(MonoBehaviour mb)
        {
            if (mb.m_Registered) return;
            mb.m_Registered = true;
            LifeCycle.Bind(mb);
            behaviours.Add(mb);
        }

        // ================= activation =================

        internal static void Activate(GameObject root)
        {
            if (root.m_IsAsset) return;
            List<GameObject> list = new List<GameObject>();
            CollectSelfActive(root, list);
            foreach (GameObject go in list)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    ActivateComponent(c);
                }
            }
        }

        internal static void ActivateComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                ActivateBehaviour(mb);
                return;
            }
            GameObject go = c.m_GameObject;
            if (c.m_Destroyed || go.m_IsAsset || go.m_BeingDestroyed) return;
            if (deferDepth > 0)
            {
                deferred.Add(c);
                return;
            }
            if (go.activeInHierarchy) c.EngineActivated();
        }

        internal static void ActivateBehaviour(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (mb.m_Destroyed || go.m_IsAsset || go.m_BeingDestroyed) return;
            if (deferDepth > 0)
            {
                deferred.Add(mb);
                return;
            }
            if (!go.activeInHierarchy) return;
            if (!mb.m_Registered) Register(mb);
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                LifeCycle.Call(mb, mb.m_Info.Awake);
                if (mb.m_Destroyed || !go.activeInHierarchy) return;
            }
            if (mb.m_Enabled && !mb.m_Running)
            {
                mb.m_Running = true;
                LifeCycle.Call(mb, mb.m_Info.OnEnable);
                if (!mb.m_Started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
            }
        }

        internal static void Deactivate(GameObject root)
        {
            if (root.m_IsAsset) return;
            List<GameObject> list = new List<GameObject>();
            CollectSelfActive(root, list);
            foreach (GameObject go in list)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null)
                    {
                        c.EngineDeactivated();
                        continue;
                    }
                    Coroutine.StopAll(mb);
                    if (mb.m_Running)
                    {
                        mb.m_Running = false;
                        LifeCycle.Call(mb, mb.m_Info.OnDisable);
                    }
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (go == null || go.m_IsAsset || mb.m_Destroyed || !go.activeInHierarchy) return;
            if (mb.m_Enabled)
            {
                ActivateBehaviour(mb);
            }
            else if (mb.m_Running)
            {
                mb.m_Running = false;
                LifeCycle.Call(mb, mb.m_Info.OnDisable);
            }
        }

        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            Transform parent = go.m_Transform.m_Parent;
            if (parent != null && parent.m_GameObject.m_IsAsset && !go.m_IsAsset)
            {
                if (wasActive) Deactivate(go);
                MarkAsset(go);
                return;
            }
            if (go.m_IsAsset) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Activate(go);
            else Deactivate(go);
        }

        // While deferred (a scene being built), Awake/OnEnable wait until the build is over, as when Unity loads
        // a scene: every object exists before the first Awake runs.
        internal static void BeginDefer()
        {
            deferDepth++;
        }

        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            Component[] batch = deferred.ToArray();
            deferred.Clear();
            foreach (Component c in batch) ActivateComponent(c);
        }

        // ================= destruction =================

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroyQueue()
        {
            for (int guard = 0; guard < 100 && destroyQueue.Count > 0; guard++)
            {
                List<KeyValuePair<Object, float>> ready = new List<KeyValuePair<Object, float>>();
                foreach (KeyValuePair<Object, float> e in destroyQueue) if (e.Value <= Time.time + 1e-6f) ready.Add(e);
                if (ready.Count == 0) return;
                foreach (KeyValuePair<Object, float> e in ready) destroyQueue.Remove(e);
                foreach (KeyValuePair<Object, float> e in ready) DestroyNow(e.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                DestroyComponent(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Coroutine.StopAll(mb);
                if (mb.m_Running)
                {
                    mb.m_Running = false;
                    LifeCycle.Call(mb, mb.m_Info.OnDisable);
                }
                if (mb.m_Awoken) LifeCycle.Call(mb, mb.m_Info.OnDestroy);
                pendingStart.Remove(mb);
            }
            c.m_Destroyed = true;
            if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
        }

        private static void DestroyGameObject(GameObject root)
        {
            if (root.m_Destroyed || root.m_BeingDestroyed) return;
            List<GameObject> all = new List<GameObject>();
            CollectTree(root, all, false);
            if (root.activeInHierarchy) Deactivate(root);
            foreach (GameObject go in all) go.m_BeingDestroyed = true;
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    Coroutine.StopAll(mb);
                    if (mb.m_Running)
                    {
                        mb.m_Running = false;
                        LifeCycle.Call(mb, mb.m_Info.OnDisable);
                    }
                    if (mb.m_Awoken && !mb.m_Destroyed) LifeCycle.Call(mb, mb.m_Info.OnDestroy);
                }
            }
            Transform parent = root.m_Transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(root.m_Transform);
            root.m_Transform.m_Parent = null;
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null) pendingStart.Remove(mb);
                }
                go.m_Destroyed = true;
                go.m_InScene = false;
            }
        }

        // ================= finding =================

        internal static IEnumerable<Object> FindLoaded(Type type, bool firstOnly)
        {
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && !type.IsInterface && type != typeof(Object))
            {
                yield break;
            }
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.m_Destroyed || go.m_IsAsset || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    if (firstOnly) yield break;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    {
                        yield return c;
                        if (firstOnly) yield break;
                    }
                }
            }
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') >= 0)
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                string rest = slash < 0 ? "" : path.Substring(slash + 1);
                foreach (GameObject root in RootObjects())
                {
                    if (root.name != rootName) continue;
                    Transform t = rest.Length == 0 ? root.m_Transform : root.m_Transform.Find(rest);
                    if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                }
                return null;
            }
            foreach (GameObject go in sceneObjects)
            {
                if (!go.m_Destroyed && !go.m_IsAsset && go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }
    }
}
