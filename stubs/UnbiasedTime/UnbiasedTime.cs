// Stand-in for Unbiased Time (namespace UT): UnbiasedTime.Now is the system clock, as RealTimeClock reads it.
using System;

namespace UT
{
    public static class UnbiasedTime
    {
        public static DateTime Now
        {
            get { return DateTime.Now; }
        }
    }
}
