using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// When a registered control fires. The game's spellings name the same phases as the framework's:
/// buttonDown, DOWN, Press and justPressed are ButtonDown; UP, Unpress and justReleased are ButtonUp.
/// </summary>
public enum InputPhase
{
    ButtonDown,     // the frame the button goes down
    ButtonUp,       // the frame it comes up
    ButtonRepeat,   // down, then after the first delay, then every interval while held
    AxisRepeat,     // the same for an axis pushed out of its dead zone, with its direction
    Stay,           // every frame while held

    buttonDown = ButtonDown,
    DOWN = ButtonDown,
    Press = ButtonDown,
    justPressed = ButtonDown,

    UP = ButtonUp,
    Unpress = ButtonUp,
    justReleased = ButtonUp,
}

/// <summary>
/// The buttons, read from the keyboard, mouse and touch screen: MOUSE (also spelt Mouse0) is mouse
/// button 0 or a touch; A, the controller's confirm button, is the Return key; E, the game's action
/// button (stomp, drill), is a tap or click like MOUSE, or the Space key.
/// </summary>
public enum ControllerButton
{
    MOUSE,
    A,
    E,

    Mouse0 = MOUSE,
}

/// <summary>
/// The sticks. LeftStick is read from the arrow keys.
/// </summary>
public enum AxisedControl
{
    LeftStick,
}

/// <summary>
/// Calls registered actions on input, per phase, button and player. The two numbers of a
/// registration are the first repeat delay and the repeat interval, in frames; only the repeat
/// phases use them. There is one keyboard, mouse and touch screen: they are player 1, player 0 means
/// any player and reads them too, players 2 to 4 have no device. Actions run in LateUpdate, after
/// every Update, so a UIButton touched this frame can swallow the input with SuspendThisFrame.
/// </summary>
public static class Inputs
{
    class Control
    {
        public InputPhase phase;
        public object input;    // a ControllerButton, KeyCode or AxisedControl
        public int player;
        public Delegate action;
        public int firstRepeat;
        public int repeat;
        public bool removed;
    }

    class State
    {
        public bool down, up, held;
        public Vector2 axis;
        public int frames = -1;    // frames since the press, -1 while released
    }

    static List<Control> controls = new List<Control>();
    static Dictionary<object, State> states = new Dictionary<object, State>();
    static int suspendedFrame = -1;
    static State lastAxis;
    static InputsUpdater updater;

    public static void RegisterControl(InputPhase phase, ControllerButton button, int player, Action action, int n1 = 0, int n2 = 0)
    {
        Register(phase, button, player, action, n1, n2);
    }

    public static void RegisterControl(InputPhase phase, KeyCode key, int player, Action action, int n1 = 0, int n2 = 0)
    {
        Register(phase, key, player, action, n1, n2);
    }

    public static void RegisterControl(InputPhase phase, AxisedControl axis, int player, Action<Vector2> action, int n1 = 0, int n2 = 0)
    {
        Register(phase, axis, player, action, n1, n2);
    }

    public static void UnRegisterControl(InputPhase phase, ControllerButton button, int player, Action action)
    {
        UnRegister(phase, button, player, action);
    }

    public static void UnRegisterControl(InputPhase phase, KeyCode key, int player, Action action)
    {
        UnRegister(phase, key, player, action);
    }

    public static void UnRegisterControl(InputPhase phase, AxisedControl axis, int player, Action<Vector2> action)
    {
        UnRegister(phase, axis, player, action);
    }

    /// <summary>
    /// No registered action fires for the rest of this frame.
    /// </summary>
    public static void SuspendThisFrame()
    {
        suspendedFrame = Time.frameCount;
    }

    /// <summary>
    /// Called from an axis action: that push did not count, so the held axis fires again next frame
    /// instead of waiting for the repeat delay.
    /// </summary>
    public static void CancelLastAxis()
    {
        if (lastAxis != null) lastAxis.frames = -1;
    }

    static void Register(InputPhase phase, object input, int player, Delegate action, int n1, int n2)
    {
        if (updater == null)
        {
            // A destroyed updater means the whole world was torn down (Engine.Reset), with the
            // objects that registered.
            if (!ReferenceEquals(updater, null))
            {
                controls.Clear();
                states.Clear();
                suspendedFrame = -1;
            }
            GameObject go = new GameObject("Inputs");
            UnityEngine.Object.DontDestroyOnLoad(go);
            updater = go.AddComponent<InputsUpdater>();
        }
        if (!states.ContainsKey(input)) states[input] = new State();
        controls.Add(new Control { phase = phase, input = input, player = player, action = action, firstRepeat = n1, repeat = n2 });
    }

    static void UnRegister(InputPhase phase, object input, int player, Delegate action)
    {
        int i = controls.FindIndex(c => c.phase == phase && c.input.Equals(input) && c.player == player && c.action == action);
        if (i < 0) return;
        controls[i].removed = true;
        controls.RemoveAt(i);
    }

    internal static void Update()
    {
        foreach (KeyValuePair<object, State> pair in states)
            Read(pair.Key, pair.Value);
        int frame = Time.frameCount;
        // Actions registered by an action wait for the next frame; removed ones stop at once.
        Control[] now = controls.ToArray();
        for (int i = 0; i < now.Length && suspendedFrame != frame; i++)
        {
            Control c = now[i];
            State s = states[c.input];
            if (c.removed || c.player > 1 || !Fires(c, s)) continue;
            Action a = c.action as Action;
            if (a != null)
            {
                a();
                continue;
            }
            lastAxis = s;
            ((Action<Vector2>)c.action)(s.axis);
            lastAxis = null;
        }
    }

    static bool Fires(Control c, State s)
    {
        switch (c.phase)
        {
            case InputPhase.ButtonDown: return s.down;
            case InputPhase.ButtonUp: return s.up;
            case InputPhase.Stay: return s.held;
            default:
                // Repeats: with a first delay of 15 and an interval of 10, the press and frames 15,
                // 25, 35... of the hold.
                int f = s.frames - c.firstRepeat;
                return s.down || s.held && c.firstRepeat > 0 && (f == 0 || f > 0 && c.repeat > 0 && f % c.repeat == 0);
        }
    }

    static void Read(object input, State s)
    {
        bool wasHeld = s.held;
        if (input is AxisedControl)
        {
            Vector2 v = new Vector2(Key(KeyCode.RightArrow) - Key(KeyCode.LeftArrow), Key(KeyCode.UpArrow) - Key(KeyCode.DownArrow));
            s.held = v.sqrMagnitude > .25f;
            // A new direction counts as a new push.
            s.frames = !s.held ? -1 : wasHeld && v == s.axis ? s.frames + 1 : 0;
            s.down = s.frames == 0;
            s.up = wasHeld && !s.held;
            s.axis = v;
            return;
        }
        s.down = s.up = s.held = false;
        KeyCode key = input is KeyCode ? (KeyCode)input : KeyCode.None;
        ControllerButton button = input is ControllerButton ? (ControllerButton)input : ControllerButton.MOUSE;
        if (input is ControllerButton)
        {
            if (button == ControllerButton.A) key = KeyCode.Return;
            if (button == ControllerButton.E) key = KeyCode.Space;
            if (button == ControllerButton.MOUSE || button == ControllerButton.E) ReadPointer(s);
        }
        if (key != KeyCode.None)
        {
            s.down |= Input.GetKeyDown(key);
            s.held |= Input.GetKey(key);
            s.up |= Input.GetKeyUp(key);
        }
        s.frames = s.down ? 0 : s.held ? s.frames + 1 : -1;
    }

    static void ReadPointer(State s)
    {
        s.down = Input.GetMouseButtonDown(0);
        s.held = Input.GetMouseButton(0);
        s.up = Input.GetMouseButtonUp(0);
        int i = Input.touchCount;
        while (i-- > 0)
        {
            TouchPhase phase = Input.GetTouch(i).phase;
            bool ended = phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
            s.down |= phase == TouchPhase.Began;
            s.held |= !ended;
            s.up |= ended;
        }
    }

    static int Key(KeyCode key)
    {
        return Input.GetKey(key) ? 1 : 0;
    }
}

/// <summary>
/// Feeds Inputs each frame. Created by the first registration and kept across scenes.
/// </summary>
class InputsUpdater : MonoBehaviour
{
    void LateUpdate()
    {
        Inputs.Update();
    }
}
