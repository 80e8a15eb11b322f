// Stand-in for UnityEngine.Random: a seedable xorshift128 generator, so a run can be repeated with InitState.
// Range(int, int) excludes max; Range(float, float) and value include both ends.

namespace UnityEngine
{
    public static class Random
    {
        internal const int DefaultSeed = 0;
        private static uint s0, s1, s2, s3;

        static Random()
        {
            // Always seeds with the same fixed value, so every run starts the same; Unity picks a
            // different seed at each launch.
            InitState(DefaultSeed);
        }

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        public static int seed
        {
            set { InitState(value); }
        }

        private static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        public static float value
        {
            get { return (NextUInt() & 0x7FFFFFu) / 8388607f; }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return (int)(min + (long)(NextUInt() % (uint)((long)max - min)));
            return (int)(min - (long)(NextUInt() % (uint)((long)min - max)));
        }
    }
}
