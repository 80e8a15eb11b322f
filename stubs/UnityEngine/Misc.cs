// Stand-in for small UnityEngine pieces: Animator (records what it is told), Gizmos (no-op), GUI (keeps what OnGUI
// shows this frame; a button is clicked by a press inside it) and the Android bridge (no Java here: calls do
// nothing and answer defaults).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        // The state last asked for with Play (empty when stopped).
        public string currentStateName { get; private set; } = "";

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentStateName = stateName ?? "";
        }

        public void Stop() { currentStateName = ""; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;

        // Host-facing: the buttons' texts that OnGUI showed this frame (the engine clears it before calling OnGUI).
        public static readonly List<string> shown = new List<string>();

        // GUI rects run down from the top of the screen; a press (mouse or touch) this frame inside it clicks it.
        public static bool Button(Rect position, string text)
        {
            shown.Add(text);
            Vector3 m = Input.mousePosition;
            return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
        }
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
        }

        internal AndroidJavaObject()
        {
            ClassName = "";
        }

        internal string ClassName { get; private set; }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return Default<T>(); }
        public T Get<T>(string fieldName) { return Default<T>(); }
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName) { return Default<T>(); }

        // Java objects asked for come back as inert objects, so chained calls do nothing rather than fail.
        private static T Default<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject();
            if (typeof(T) == typeof(string)) return (T)(object)"";
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
