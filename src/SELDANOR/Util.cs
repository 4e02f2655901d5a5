using System;

namespace SELDANOR
{
    public class Util
    {
        /// <summary>
        /// Total xp needed for a level, from its 0-based index (index 0 = level 1 = 0 xp).
        /// Level L needs floor(1/4 * sum over n = 1 .. L-1 of floor(n + 300 * 2^(n/7))).
        /// </summary>
        public static int getNeededXp(int levelIndex)
        {
            long points = 0;
            for (int n = 1; n <= levelIndex; n++)
                points += (long)Math.Floor(n + 300 * Math.Pow(2, n / 7.0));
            return (int)(points / 4);
        }

        /// <summary>
        /// A duration in DateTime ticks (100 ns) as hours:minutes:seconds, e.g. "0:01:30".
        /// </summary>
        public static string timeFormat(long ticks)
        {
            TimeSpan span = new TimeSpan(ticks);
            return (int)span.TotalHours + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
        }
    }
}
