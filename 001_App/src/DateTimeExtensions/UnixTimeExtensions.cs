/*
 * Converts between DateTime values and Unix-style millisecond or second counts. The counts are
 * measured from 1 January 1970, converted into the current local time zone. The To methods
 * subtract a cached epoch field, while the From methods rebuild the same epoch on every call and
 * add the count to it.
 */
using System;

namespace DateTimeExtensions
{
    /// <summary>
    /// 时间戳操作
    /// </summary>
    public static class UnixTimeExtensions
    {
        /// <summary>
        /// Computed once, when the class is first used. The From methods recompute this value on
        /// each call instead of reading this field.
        /// </summary>
        private static DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

        /// <summary>
        /// DateTime时间格式转换为Unix时间戳格式
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static long ToUnixMilliseconds(this DateTime time)
        {
            // The cast truncates toward zero, so 1.9 ms after the epoch gives 1, and times before
            // the epoch give negative counts.
            return (long)(time - dt).TotalMilliseconds;
        }

        /// <summary>
        /// 时间戳转为C#格式时间
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static DateTime FromUnixMilliseconds(long timeStamp)
        {
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            return dtStart.AddMilliseconds(timeStamp);
        }

        /// <summary>
        /// DateTime时间格式转换为Unix时间戳格式
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static long ToUnixSeconds(this DateTime time)
        {
            // Truncated the same way: 90.7 seconds after the epoch returns 90.
            return (long)(time - dt).TotalSeconds;
        }

        /// <summary>
        /// 时间戳转为C#格式时间
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static DateTime FromUnixSeconds(long timeStamp)
        {
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            return dtStart.AddSeconds(timeStamp);
        }
    }
}
