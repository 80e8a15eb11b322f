// Stand-in for UnityEngine.Application: facts about the player. persistentDataPath is a folder the host sets
// (default ./save). OpenURL/ExternalEval only log what was asked.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23,
        Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30,
        SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
        Hungarian = 18
    }

    public static class Application
    {
        /// <summary>
        /// Unity chooses the platform's own per-app folder and has no setter. Here the default is a
        /// relative path, so it resolves against the process's working directory.
        /// </summary>
        private static string dataFolder = "./save";

        // Host-settable: where the game keeps its files. The folder is created when first asked for.
        public static string persistentDataPath
        {
            get
            {
                try
                {
                    Directory.CreateDirectory(dataFolder);
                }
                catch (Exception)
                {
                }
                return dataFolder;
            }
            set { dataFolder = value; }
        }

        // Host-settable (Unity's are read-only).
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string bundleIdentifier { get; set; } = "com.example.game";
        public static string identifier { get { return bundleIdentifier; } }
        public static string version { get; set; } = "1.0";

        /// <summary>
        /// This stub always gives true, unlike Unity, which gives false in the editor outside play
        /// mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void ExternalEval(string script)
        {
            Debug.Log("Application.ExternalEval: " + script);
        }
    }
}
