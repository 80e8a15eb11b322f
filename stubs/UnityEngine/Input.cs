// Stand-in for UnityEngine.Input: input comes from the host through the setters at the bottom (SetMouse, SetTouch,
// PressKey, ...). Down/Up edges last exactly one frame (they clear when Engine.RunFrame ends). After each frame
// a Began/Moved touch becomes Stationary and an Ended/Canceled touch goes away. With simulateMouseWithTouches
// (on by default, as on a phone) finger 0 also drives the mouse position and button 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum TouchType
    {
        Direct = 0,
        Indirect = 1,
        Stylus = 2
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
        public float maximumPossiblePressure { get; set; }
        public float radius { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly List<Touch> touchList = new List<Touch>();
        private static Vector3 mouse;

        public static bool simulateMouseWithTouches { get; set; } = true;

        public static Vector3 mousePosition { get { return mouse; } }

        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        public static int touchCount { get { return touchList.Count; } }

        public static Touch GetTouch(int index)
        {
            return touchList[index];
        }

        // ================= host-facing setters =================

        // Moves the mouse to a screen point (pixels) and sets button 0 held or not; a change makes a one-frame edge.
        public static void SetMouse(Vector3 position, bool buttonDown)
        {
            mouse = position;
            SetButton(KeyCode.Mouse0, buttonDown);
        }

        public static void PressKey(KeyCode key) { SetButton(key, true); }
        public static void ReleaseKey(KeyCode key) { SetButton(key, false); }

        // Puts a touch (by finger id) into this frame with the given phase; Moved computes deltaPosition.
        public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            int i = touchList.FindIndex(t => t.fingerId == fingerId);
            Vector2 previous = i >= 0 ? touchList[i].position : position;
            Touch touch = new Touch
            {
                fingerId = fingerId,
                position = position,
                rawPosition = position,
                deltaPosition = position - previous,
                deltaTime = Time.unscaledDeltaTime,
                tapCount = 1,
                phase = phase,
                pressure = 1f,
                maximumPossiblePressure = 1f
            };
            if (i >= 0) touchList[i] = touch;
            else touchList.Add(touch);
            if (simulateMouseWithTouches && fingerId == 0)
            {
                mouse = position;
                SetButton(KeyCode.Mouse0, phase != TouchPhase.Ended && phase != TouchPhase.Canceled);
            }
        }

        private static void SetButton(KeyCode key, bool isDown)
        {
            if (isDown)
            {
                if (held.Add(key)) down.Add(key);
            }
            else if (held.Remove(key))
            {
                up.Add(key);
            }
        }

        // ================= frame =================

        internal static void BeginFrame()
        {
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            for (int i = touchList.Count - 1; i >= 0; i--)
            {
                Touch t = touchList[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                {
                    touchList.RemoveAt(i);
                    continue;
                }
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                touchList[i] = t;
            }
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            touchList.Clear();
            mouse = Vector3.zero;
            simulateMouseWithTouches = true;
        }
    }
}
