// The start: does the Unity player's part for the game's code. It registers the scenes and prefabs (Scenes.cs),
// loads the first scene, runs frames and feeds the player's input, read one command a line from standard input or
// from a file given as argument:
//   frames N        runs N frames
//   tap X Y         a touch at screen point X,Y: down for one frame, then up
//   press X Y       a touch held down at X,Y (moves it if already down)
//   release         lifts the touch
//   key NAME...     taps keys (KeyCode names), held down together for a frame
//   button NAME     taps the UI button of that name at its place on the screen (the name may hold spaces)
//   focus false|true  the app loses or regains the focus (OnApplicationFocus, OnApplicationPause)
//   screen          prints the shown pages and the text of the active text meshes under them
//   sounds          prints the sounds playing now
//   ads off|on      the ad network has no video to show / has one again (the rewarded video's fill)
// Debug.Log goes to standard output. GAME_SAVE_DIR sets Application.persistentDataPath; GAME_SCENE starts another
// registered scene instead of the first (UploadToPlayFabContentService: the content upload tool).
using System;
using System.IO;
using UnityEngine;

public static partial class Program
{
    public static int Main(string[] args)
    {
        string saveDir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
        Boot(string.IsNullOrEmpty(saveDir) ? null : saveDir, Environment.GetEnvironmentVariable("GAME_SCENE") ?? Scenes.First);
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            Run(line, Console.Out);
        }
        return 0;
    }

    // Registers the scenes and prefabs and loads the first scene, as the player does at launch.
    public static void Boot(string saveDir = null, string scene = Scenes.First)
    {
        if (saveDir != null) Application.persistentDataPath = saveDir;
        // The game's event buses and the UI's ready flag are statics: a boot after Engine.Reset in the same process
        // (the in-process tests) starts them empty and the UI not ready (so the first focus schedules nothing on the
        // scheduler that is not awake yet), as a new start of the program does.
        PuppetMaster.caller.Destroy();
        UI.caller.Destroy();
        UI.ready = false;
        Scenes.Register();
        Scenes.LoadFirst(scene);
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.RunFrame();
    }

    public static void Run(string line, TextWriter output)
    {
        string[] p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (p[0])
        {
            case "frames": Frames(int.Parse(p[1])); break;
            case "tap": Tap(new Vector2(float.Parse(p[1]), float.Parse(p[2]))); break;
            case "press": Input.SetTouch(0, new Vector2(float.Parse(p[1]), float.Parse(p[2])), pressed ? TouchPhase.Moved : TouchPhase.Began); pressed = true; Frames(1); break;
            case "release": Release(); break;
            case "key":
                KeyCode[] keys = Array.ConvertAll(p[1..], n => (KeyCode)Enum.Parse(typeof(KeyCode), n, true));
                foreach (KeyCode k in keys) Input.PressKey(k);
                Frames(1);
                foreach (KeyCode k in keys) Input.ReleaseKey(k);
                Frames(1);
                break;
            case "button": output.WriteLine(Screens.TapButton(line.Substring(p[0].Length).Trim())); break;
            case "focus": Focus(bool.Parse(p[1])); break;
            case "screen": output.Write(Screens.Describe()); break;
            case "sounds": output.WriteLine(Sounds()); break;
            case "ads": StandInAds.NoFill = p[1] == "off"; break;
            default: output.WriteLine("unknown command: " + p[0]); break;
        }
    }

    static bool pressed;

    public static void Tap(Vector2 at)
    {
        Input.SetTouch(0, at, TouchPhase.Began);
        Frames(1);
        Input.SetTouch(0, at, TouchPhase.Ended);
        Frames(1);
        pressed = false;
    }

    static void Release()
    {
        if (!pressed) return;
        Touch t = Input.GetTouch(0);
        Input.SetTouch(0, t.position, TouchPhase.Ended);
        Frames(1);
        pressed = false;
    }
}
