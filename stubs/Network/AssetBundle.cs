// Stand-in for UnityEngine.AssetBundle: no bundle format is decoded here; a downloaded bundle serves its assets by
// name from the same registry as Resources (what the host registered, else Resources' placeholder for missing art).
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        bool unloaded;

        internal AssetBundle(string name)
        {
            this.name = name;
        }

        /// <summary>Null once the bundle is unloaded, or when no asset of that type answers to the name.</summary>
        public Object LoadAsset(string name, Type type)
        {
            if (unloaded)
            {
                return null;
            }
            return Resources.Load(name, type);
        }

        /// <summary>
        /// The bundle gives no more assets. Objects already loaded are shared with Resources here, so they are
        /// left alive even when unloadAllLoadedObjects asks for them to go.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
        }
    }
}
