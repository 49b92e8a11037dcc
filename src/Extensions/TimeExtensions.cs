using System;

namespace Extensions
{
    public static class TimeExtensions
    {
        /// <summary>
        /// Race time in seconds as "mm:ss.hh" with truncated hundredths, as the results panel
        /// shows it: 83.456 gives "01:23.45".
        /// </summary>
        public static string BuildTimeSpan(this float seconds)
        {
            TimeSpan ts = TimeSpan.FromSeconds(seconds);
            int hs = ts.Milliseconds / 10;

            return string.Format("{0:D2}:{1:D2}.{2:D2}", ts.Minutes, ts.Seconds, hs);
        }
    }
}
