/*
 * Times nested Start/Stop pairs with a stack of timestamps, logging a warning when a pair took
 * over 50 ms.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace ECUtility
{
    /// <summary>Times the work between StartRecordTime and StopRecordTime (nested pairs too), warning when it took long.</summary>
    public static class GameTimeProfiler
    {
        const double WarnSeconds = 0.05;
        static readonly Stack<long> s_Starts = new Stack<long>();

        public static void StartRecordTime()
        {
            s_Starts.Push(Stopwatch.GetTimestamp());
        }

        public static void StopRecordTime()
        {
            // A Stop without a matching Start is ignored.
            if (s_Starts.Count == 0) return;
            // Timestamp ticks divided by Stopwatch.Frequency give seconds; 0.08 s logs as 80 ms.
            double seconds = (double)(Stopwatch.GetTimestamp() - s_Starts.Pop()) / Stopwatch.Frequency;
            if (seconds > WarnSeconds)
            {
                UnityEngine.Debug.LogWarning(string.Format("GameTimeProfiler: {0:F0} ms between StartRecordTime and StopRecordTime", seconds * 1000));
            }
        }
    }
}
