// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo): formatting helpers.
using System;

namespace RenderHeads.Media.AVProVideo
{
    public static class Helper
    {
        // "mm:ss", or "hh:mm:ss" from an hour up; the milliseconds follow as ".fff" when asked for.
        public static string GetTimeString(float totalSeconds, bool showMilliseconds = false)
        {
            TimeSpan t = TimeSpan.FromSeconds(Math.Max(0f, totalSeconds));
            string result = t.Hours > 0 || t.Days > 0
                ? string.Format("{0:00}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds)
                : string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
            if (showMilliseconds)
                result += string.Format(".{0:000}", t.Milliseconds);
            return result;
        }
    }
}
