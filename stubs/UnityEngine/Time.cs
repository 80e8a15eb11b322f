// Stand-in for UnityEngine.Time: a frame is exactly 1/60 s of game time; Engine.RunFrame advances it.
// timeScale scales deltaTime, smoothDeltaTime and time (and so WaitForSeconds); nothing waits for the clock.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameLength = 1f / 60f;
        private static float scale = 1f;

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        /// <summary>
        /// deltaTime and smoothDeltaTime are fixed at 1/60 s times timeScale, while Unity measures
        /// each real frame.
        /// </summary>
        public static float deltaTime { get { return FrameLength * scale; } }
        public static float smoothDeltaTime { get { return FrameLength * scale; } }
        public static float unscaledDeltaTime { get { return FrameLength; } }
        public static float fixedDeltaTime { get; set; } = FrameLength;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// Counts frames at 1/60 s each, while Unity's realtimeSinceStartup reports real elapsed
        /// time.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// deltaTime ignores it here; in Unity a positive value fixes each step at
        /// 1/captureFramerate s.
        /// </summary>
        public static int captureFramerate { get; set; }

        internal static float fixedAccumulator;

        internal static void Advance()
        {
            time += deltaTime;
            unscaledTime += FrameLength;
            frameCount++;
        }

        internal static void Reset()
        {
            scale = 1f;
            fixedDeltaTime = FrameLength;
            maximumDeltaTime = 1f / 3f;
            time = 0f;
            unscaledTime = 0f;
            frameCount = 0;
            fixedAccumulator = 0f;
            captureFramerate = 0;
        }
    }
}
