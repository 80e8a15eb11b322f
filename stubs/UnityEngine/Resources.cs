// Stand-in for UnityEngine.Resources: a path -> asset registry filled by the host (Resources.Register). A prefab
// registered here becomes a template outside the scene. Loading a path with nothing registered gives a blank
// placeholder (a GameObject template named after the last path segment, or a blank asset of the asked type).
// LoadAsync completes at once.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset { get { return m_Asset; } }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        private static string Key(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }

        // Host-facing: registers an asset under a Resources path. A GameObject becomes a template: it leaves the
        // scene (no Awake/Update, not found by Find/FindObjectOfType, untouched by scene loads) and counts as
        // active so its clones are. Build it under an inactive root (SetActive(false) before adding scripts) so
        // none of its scripts wakes up before it is registered.
        public static void Register(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go == null && asset is Component) go = ((Component)asset).gameObject;
            if (go != null)
            {
                if (go.m_Transform.m_Parent != null) go.m_Transform.AttachRaw(null);
                Engine.MarkAsset(go);
                go.m_ActiveSelf = true;
            }
            assets[Key(path)] = asset;
        }

        internal static void Clear()
        {
            assets.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = Key(path);
            Object found;
            if (assets.TryGetValue(key, out found) && !Object.IsNull(found))
            {
                return Convert(found, systemTypeInstance);
            }
            Object placeholder = MakePlaceholder(key, systemTypeInstance);
            if (placeholder != null) assets[key] = placeholder;
            return placeholder;
        }

        private static Object Convert(Object found, Type type)
        {
            if (type == null || type.IsInstanceOfType(found)) return found;
            GameObject go = found as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        private static Object MakePlaceholder(string key, Type type)
        {
            string name = key.Substring(key.LastIndexOf('/') + 1);
            if (type == null || type == typeof(Object) || type == typeof(GameObject))
            {
                GameObject go = new GameObject(name, true);
                go.m_IsAsset = true;
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            try
            {
                Object o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                return o;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string prefix = Key(path);
            List<Object> list = new List<Object>();
            foreach (KeyValuePair<string, Object> kv in assets)
            {
                if ((prefix.Length == 0 || kv.Key.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase) || string.Equals(kv.Key, prefix, StringComparison.OrdinalIgnoreCase))
                    && systemTypeInstance.IsInstanceOfType(kv.Value))
                {
                    list.Add(kv.Value);
                }
            }
            return list.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest r = new ResourceRequest();
            r.m_Asset = Load(path, type);
            r.isDone = true;
            return r;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.isDone = true;
            return op;
        }

        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            return (T)GetBuiltinResource(typeof(T), path);
        }

        public static Object GetBuiltinResource(Type type, string path)
        {
            string key = "builtin:" + Key(path);
            Object found;
            if (!assets.TryGetValue(key, out found) || Object.IsNull(found))
            {
                found = MakePlaceholder(Key(path), type);
                if (found != null) assets[key] = found;
            }
            return found;
        }
    }
}
