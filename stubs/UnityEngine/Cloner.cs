// Part of the engine stand-in: Instantiate as a deep clone of a hierarchy. Every object and component is copied
// (fields of the class and its bases, public and private, except readonly/[NonSerialized]/delegates); references
// to objects inside the cloned hierarchy, also inside arrays, lists and [Serializable] classes, point to the clones.
// Other objects (dictionaries, events, services) keep what the clone's own constructor gave it, as Unity does for
// what it does not serialize. The clone then gets Awake/OnEnable if it is active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object Keep = new object();
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> plainCache = new Dictionary<Type, bool>();

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool hasPose, Vector3 pos, Quaternion rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject;
            Component srcComp = original as Component;
            if (srcRoot == null && srcComp != null) srcRoot = srcComp.m_GameObject;
            if (srcRoot == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (parent != null && parent.m_Destroyed) parent = null;

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> created = new List<GameObject>();
            GameObject root = CloneTree(srcRoot, map, created);
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
            {
                Component sc = kv.Key as Component;
                if (sc != null && !(sc is Transform)) CopyFields(sc, kv.Value, StopType(sc.GetType()), map);
            }
            root.name = srcRoot.name + "(Clone)";

            Transform src = srcRoot.m_Transform, t = root.m_Transform;
            if (hasPose)
            {
                t.AttachRaw(parent);
                t.position = pos;
                t.rotation = rot;
            }
            else if (parent == null)
            {
                t.m_LocalPosition = src.position;
                t.m_LocalRotation = src.rotation;
                t.MarkDirty();
            }
            else if (worldStays)
            {
                Vector3 wp = src.position, ws = src.lossyScale;
                Quaternion wr = src.rotation;
                t.AttachRaw(parent);
                t.position = wp;
                t.rotation = wr;
                Vector3 ps = parent.lossyScale;
                t.localScale = new Vector3(ps.x == 0f ? 0f : ws.x / ps.x, ps.y == 0f ? 0f : ws.y / ps.y, ps.z == 0f ? 0f : ws.z / ps.z);
            }
            else
            {
                t.AttachRaw(parent);
            }

            if (parent != null && parent.m_GameObject.m_IsAsset)
            {
                foreach (GameObject go in created) go.m_IsAsset = true;
            }
            else
            {
                foreach (GameObject go in created)
                {
                    Engine.AddToScene(go);
                    foreach (Component c in go.m_Components)
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null) Engine.Register(mb);
                    }
                }
                if (root.activeInHierarchy) Engine.Activate(root);
            }
            return srcComp != null ? (Object)map[srcComp] : root;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<GameObject> created)
        {
            GameObject go = new GameObject(src.name, true);
            created.Add(go);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            go.hideFlags = src.hideFlags;
            go.isStatic = src.isStatic;
            map[src] = go;

            Transform st = src.m_Transform;
            if (st is RectTransform) Engine.AddComponent(go, typeof(RectTransform));
            Transform t = go.m_Transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            map[st] = t;
            if (st is RectTransform) CopyFields(st, t, typeof(Transform), map);

            foreach (Component sc in src.m_Components)
            {
                if (sc is Transform || sc.m_Destroyed) continue;
                Component c = (Component)Create(sc.GetType());
                c.m_GameObject = go;
                Behaviour sb = sc as Behaviour;
                if (sb != null) ((Behaviour)c).m_Enabled = sb.m_Enabled;
                go.m_Components.Add(c);
                map[sc] = c;
            }

            foreach (Transform child in st.m_Children)
            {
                GameObject cc = CloneTree(child.m_GameObject, map, created);
                cc.m_Transform.m_Parent = t;
                t.m_Children.Add(cc.m_Transform);
            }
            t.MarkDirty();
            return go;
        }

        private static object Create(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        // The engine's own base classes keep their state (ids, links, life cycle); everything below is copied.
        private static Type StopType(Type t)
        {
            if (typeof(MonoBehaviour).IsAssignableFrom(t)) return typeof(MonoBehaviour);
            if (typeof(Behaviour).IsAssignableFrom(t)) return typeof(Behaviour);
            return typeof(Component);
        }

        internal static FieldInfo[] Fields(Type type, Type stop)
        {
            FieldInfo[] fields;
            if (fieldCache.TryGetValue(type, out fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != stop && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || Attribute.IsDefined(f, typeof(NonSerializedAttribute))) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        private static void CopyFields(object src, object dst, Type stop, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType(), stop))
            {
                object v = f.GetValue(src);
                object nv = CloneValue(v, map, 0);
                if (nv != Keep) f.SetValue(dst, nv);
            }
        }

        // True for values that can be copied as they are (no object references inside).
        private static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (!t.IsValueType) return false;
            bool plain;
            if (plainCache.TryGetValue(t, out plain)) return plain;
            plainCache[t] = true; // guards recursion
            plain = true;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!IsPlain(f.FieldType))
                {
                    plain = false;
                    break;
                }
            }
            plainCache[t] = plain;
            return plain;
        }

        private static bool IsUserSerializable(Type t)
        {
            if (!Attribute.IsDefined(t, typeof(SerializableAttribute), false)) return false;
            string ns = t.Namespace ?? "";
            return !(ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal) || ns.StartsWith("Microsoft", StringComparison.Ordinal));
        }

        private static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (IsPlain(t)) return v;
            Object uo = v as Object;
            if (!ReferenceEquals(uo, null))
            {
                object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : v;
            }
            if (v is Delegate || depth > 16) return Keep;
            object done;
            if (!t.IsValueType && map.TryGetValue(v, out done)) return done;

            if (t.IsArray)
            {
                Array a = (Array)v;
                // A multidimensional array is copied shallowly here and its elements are kept as
                // they are. Unity does not serialize such arrays, so its clone keeps whatever the
                // clone's own field initializer set.
                if (a.Rank != 1) return a.Clone();
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CloneValue(a.GetValue(i), map, depth + 1);
                    copy.SetValue(e == Keep ? a.GetValue(i) : e, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t);
                map[v] = copy;
                foreach (object item in src)
                {
                    object e = CloneValue(item, map, depth + 1);
                    copy.Add(e == Keep ? item : e);
                }
                return copy;
            }
            if (t.IsValueType)
            {
                object boxed = RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object fv = f.GetValue(v);
                    object nf = CloneValue(fv, map, depth + 1);
                    f.SetValue(boxed, nf == Keep ? fv : nf);
                }
                return boxed;
            }
            // The branch is chosen by the value's runtime type, so a field declared as a base
            // class keeps a derived object's extra fields. Unity serializes by the declared field
            // type and drops those fields.
            if (IsUserSerializable(t))
            {
                object copy = Create(t);
                // Recording the copy in map makes two fields that shared one [Serializable] object
                // share one copy in the clone. Unity serializes such objects inline, so without
                // [SerializeReference] each field gets its own separate copy.
                map[v] = copy;
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                {
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsLiteral || Attribute.IsDefined(f, typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        object fv = f.GetValue(v);
                        object nf = CloneValue(fv, map, depth + 1);
                        if (nf != Keep) f.SetValue(copy, nf);
                    }
                }
                return copy;
            }
            return Keep;
        }
    }
}
