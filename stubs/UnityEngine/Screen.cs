// Stand-in for UnityEngine.Screen: a virtual screen, 1280x720 unless the host calls Screen.SetResolution.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        internal const int DefaultWidth = 1280;
        internal const int DefaultHeight = 720;

        public static int width { get; private set; } = DefaultWidth;
        public static int height { get; private set; } = DefaultHeight;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static Resolution currentResolution
        {
            // The refresh rate is fixed at 60, and SetResolution ignores preferredRefreshRate;
            // Unity reports the display's actual rate.
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        // Host-facing as well: sets the virtual screen size in pixels.
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen);
        }

        internal static void Reset()
        {
            width = DefaultWidth;
            height = DefaultHeight;
            fullScreen = true;
            orientation = ScreenOrientation.LandscapeLeft;
        }
    }
}
