/*
 * A fixed 60 frames per second target and the current local time.
 */
using System;

namespace CommonWorkFlow
{
    public static class TimeHelper
    {
        /// <summary>
        /// Target frame rate.
        /// </summary>
        public const int TargetFrameRate = 60;

        public static DateTime GetCurrentTime()
        {
            // This is local time, not UTC.
            return DateTime.Now;
        }
    }
}
