// Stand-in for UnityEngine.SceneManagement: scenes are build actions the host registers (SceneManager.Register).
// LoadScene destroys every root object not kept by DontDestroyOnLoad, then runs the build; scripts created by the
// build get Awake/OnEnable once the whole scene exists. Called during a frame, the load happens at the frame's end.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal string m_Name;

        public string name { get { return m_Name; } }
        /// <summary>
        /// Gives the scene name; in Unity, path is the scene's asset path.
        /// </summary>
        public string path { get { return m_Name; } }
        public bool IsValid() { return m_Name != null; }

        public static bool operator ==(Scene a, Scene b) { return a.m_Name == b.m_Name; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Name != b.m_Name; }
        public override bool Equals(object other) { return other is Scene && (Scene)other == this; }
        public override int GetHashCode() { return m_Name == null ? 0 : m_Name.GetHashCode(); }
    }

    public static class SceneManager
    {
        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        private static Scene active;
        private static string pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        // Host-facing: registers the code that builds a scene.
        public static void Register(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.Key == name);
            KeyValuePair<string, Action> entry = new KeyValuePair<string, Action>(name, build);
            if (i >= 0) scenes[i] = entry;
            else scenes.Add(entry);
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        /// <summary>
        /// The mode is ignored. An Additive load still destroys every root not kept by
        /// DontDestroyOnLoad, and sceneLoaded receives Single, whereas Unity keeps the open scenes
        /// for Additive.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (scenes.FindIndex(s => s.Key == sceneName) < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered");
                return;
            }
            if (Engine.InFrame)
            {
                pending = sceneName;
                return;
            }
            Load(sceneName);
        }

        /// <summary>
        /// The build index is the scene's position in registration order. Re-registering a name
        /// keeps its old slot.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
                return;
            }
            LoadScene(scenes[sceneBuildIndex].Key);
        }

        internal static void ProcessPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            Load(name);
        }

        private static void Load(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            Action build = scenes[index].Value;
            Scene old = active;
            foreach (GameObject root in Engine.RootObjects())
            {
                if (!root.m_KeepOnLoad) Engine.DestroyNow(root);
            }
            if (old.IsValid() && sceneUnloaded != null) sceneUnloaded(old);
            active = new Scene { m_Name = name };
            Engine.BeginDefer();
            try
            {
                if (build != null) build();
            }
            catch (Exception e)
            {
                LifeCycle.Report(e, null, "building scene '" + name + "'");
            }
            finally
            {
                Engine.EndDefer();
            }
            if (activeSceneChanged != null) activeSceneChanged(old, active);
            if (sceneLoaded != null) sceneLoaded(active, LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            scenes.Clear();
            active = new Scene();
            pending = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
