/*
 * Measures wall time from construction and logs it as a warning once it reaches a threshold.
 */
using System;
using UnityEngine;

namespace CommonWorkFlow
{
    /// <summary>
    /// Being a struct, each copy carries its own start time. Log can be called repeatedly and
    /// always measures from construction, not from the previous Log; with the default threshold of
    /// 0, any non-negative interval is logged.
    /// </summary>
    public struct TimerCounter
    {
        private string logTag;
        private DateTime originTime;
        private float threshold;
        /// <summary>
        /// 构造函数
        /// </summary>
        public TimerCounter(string logTag, float threshold = 0f)
        {
            this.logTag = logTag;
            this.originTime = TimeHelper.GetCurrentTime();
            this.threshold = threshold;
        }

        /// <summary>
        /// 打印时间
        /// </summary>
        public void Log()
        {
            DateTime date = TimeHelper.GetCurrentTime();
            TimeSpan timeSpan = date - this.originTime;
            var ms = timeSpan.TotalMilliseconds;
            // Timings under the threshold are not logged.
            if (ms < threshold) { return; }
            Debug.LogWarningFormat("Invoke:{0} 耗时:{1}毫秒", logTag, ms);
        }
    }
}
