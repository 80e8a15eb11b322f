// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): the source of the per-instance keys that
// the Obscured* structs XOR their values with. It uses its own System.Random so it never moves UnityEngine.Random.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class ObscuredKey
    {
        static readonly Random keys = new Random();

        internal static int NextInt()
        {
            return keys.Next(int.MinValue, int.MaxValue);
        }

        internal static long NextLong()
        {
            return keys.NextInt64(long.MinValue, long.MaxValue);
        }
    }
}
