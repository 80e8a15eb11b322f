// Stand-in for UnityEngine.Object: identity, name, Unity's null (a destroyed object == null and is false as a bool),
// Destroy (at the end of the frame), DestroyImmediate, DontDestroyOnLoad, Instantiate (deep clone), FindObjectOfType(s).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        private static int nextInstanceId = 1;

        internal int m_InstanceId;
        internal bool m_Destroyed;
        private string m_Name;

        public Object()
        {
            m_InstanceId = nextInstanceId++;
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_InstanceId; }

        public override string ToString()
        {
            return (name ?? "") + " (" + GetType().FullName + ")";
        }

        // Unity's null: a destroyed object compares equal to null.
        internal static bool IsNull(Object o)
        {
            return (object)o == null || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            if (other == null) return m_Destroyed;
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        // Instantiate of an asset that is not a GameObject or component.
        internal virtual Object CloneAsset()
        {
            return ShallowCopy();
        }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceId = nextInstanceId++;
            copy.m_Destroyed = false;
            return copy;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is ignored, so an asset is destroyed here either way; Unity
            // refuses to destroy an asset and logs an error unless this flag is true.
            DestroyImmediate(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            // The flag is set for any GameObject, child or root; Unity only keeps root GameObjects
            // across loads and warns when given a child.
            if (go != null) go.m_KeepOnLoad = true;
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, null, false, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Instantiate(original, parent, false, true, position, rotation);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Instantiate(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Instantiate(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        // ---- Find ----

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindLoaded(type, true)) return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return new List<Object>(Engine.FindLoaded(type, false)).ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.FindLoaded(typeof(T), false)) list.Add((T)o);
            return list.ToArray();
        }
    }

    // An asset base class (data objects loaded through Resources / asset bundles).
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            // The instance is only built through its constructor here; Unity also sends it Awake
            // and OnEnable when creating it.
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }
}
