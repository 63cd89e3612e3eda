/*
 * Gets the current time from the network by racing two sources on thread-pool tasks: a header
 * value from one web request, and a timestamp matched by a regex in a downloaded page. Both
 * sources store their result in the shared cachedTime, which GetCachedTime reuses. GetNetworkTime
 * returns DateTime.MinValue on failure. TryGetNetworkTime and GetNetworkTimeOrNow wrap it, swallow
 * exceptions and fall back to the system clock.
 */
using WebAccess;
using Strings2;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.Management;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Security;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Xml.XPath;

namespace NetworkTime
{
    /// <summary>
    /// 日期帮助类
    /// </summary>
    public class NetworkTimeProvider
    {
        /// <summary>
        /// 从网络获取时间任务是否成功完成
        /// </summary>
        public static bool lastQuerySucceeded = false;
        /// <summary>
        /// Written by each source that succeeds and by GetCachedTime, and default(DateTime) marks
        /// it as not yet filled.
        /// </summary>
        private static DateTime cachedTime;
        private static object syncRoot = new object();

        /// <summary>
        /// 获取实际时间（包含网络时间）
        /// </summary>
        /// <param name="tcTimeOut">超时时间（毫秒）</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime GetNetworkTime(int tcTimeOut = 5000)
        {
            // Each task sets this as it finishes, 1 for the header source and 2 for the page
            // source, and it stays 0 while neither has finished.
            int type = 0;
            List<Task> list = new List<Task>();
            Task<DateTime> task = Task.Factory.StartNew(delegate
            {
                DateTime result = GetTimeFromHeader();
                type = 1;
                Console.WriteLine(type);
                return result;
            });
            Task<DateTime> task2 = Task.Factory.StartNew(delegate
            {
                DateTime result = GetTimeFromPage();
                type = 2;
                Console.WriteLine(type);
                return result;
            });
            list.Add(task);
            list.Add(task2);
            // Waits up to tcTimeOut ms for either task but cancels neither, and the Result reads
            // below block until their task completes.
            Task.WaitAny(list.ToArray(), tcTimeOut);
            DateTime dateTime = DateTime.MinValue;
            // The task that set type is read first, and if it gave MinValue the other task's
            // result is awaited. When type is still 0, the page task is read first.
            if (type == 1)
            {
                dateTime = task.Result;
                if (dateTime == DateTime.MinValue)
                {
                    dateTime = task2.Result;
                }
            }
            else
            {
                dateTime = task2.Result;
                if (dateTime == DateTime.MinValue)
                {
                    dateTime = task.Result;
                }
            }
            // Success is recorded only here, and a faulted task makes Result throw an
            // AggregateException before this line is reached.
            lastQuerySucceeded = !dateTime.Equals(DateTime.MinValue);
            return dateTime;
        }

        /// <summary>
        /// 从网站响应头获取时间
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DateTime GetTimeFromHeader()
        {
            // A null header value yields MinValue. Convert.ToDateTime parses the text with the
            // current culture and throws if it cannot.
            string text = WebFetcher.GetHeaderValue(StringTable.GetString(3812) + StringTable.GetString(3858), StringTable.GetString(3900));
            if (text == null)
            {
                return DateTime.MinValue;
            }
            cachedTime = Convert.ToDateTime(text);
            return cachedTime;
        }

        /// <summary>
        /// 从网页内容解析时间
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DateTime GetTimeFromPage()
        {
            string xml = WebFetcher.DownloadString(StringTable.GetString(3912));
            if (xml == null)
            {
                return DateTime.MinValue;
            }
            // The pattern must define the named group read below, and when nothing matches this
            // source also returns MinValue.
            Regex regex = new Regex(StringTable.GetString(4010));
            Match match = regex.Match(xml);
            if (match.Success)
            {
                cachedTime = FromTimestamp(match.Groups[StringTable.GetString(4064)].Value);
                return cachedTime;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// 网络时间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime GetCachedTime()
        {
            // A failed fetch caches the system time, so later calls return that.
            if (cachedTime == default(DateTime))
            {
                cachedTime = GetNetworkTimeOrNow();
            }
            return cachedTime;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime ParseDate(string text, string format = "yyyy-MM-dd")
        {
            DateTimeFormatInfo dateTimeFormatInfo = new DateTimeFormatInfo();
            dateTimeFormatInfo.ShortDatePattern = format;
            // Parses the text exactly in the given format, and text in any other shape throws
            // FormatException.
            return DateTime.ParseExact(text, format, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// 将时间戳转换为本地时间
        /// </summary>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DateTime FromTimestamp(string timestamp)
        {
            // The Unix epoch shifted to local time, so the result is a local DateTime.
            DateTime dateTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // A fixed suffix from StringTable is appended to the matched digits before they are
            // read as 100-nanosecond ticks.
            long ticks = long.Parse(timestamp + StringTable.GetString(4086));
            TimeSpan value = new TimeSpan(ticks);
            return dateTime.Add(value);
        }

        /// <summary>
        /// 尝试获取网络时间
        /// </summary>
        /// <param name="time">输出时间</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryGetNetworkTime(out DateTime time)
        {
            bool result = false;
            // Stays Now if GetNetworkTime throws. If GetNetworkTime returns MinValue, time becomes
            // MinValue and the result is false.
            time = DateTime.Now;
            try
            {
                time = GetNetworkTime();
                result = !time.Equals(DateTime.MinValue);
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// 获取实际时间，获取失败则返回系统当前时间
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime GetNetworkTimeOrNow()
        {
            // Now is returned when GetNetworkTime throws or gives MinValue.
            DateTime result = DateTime.Now;
            try
            {
                result = GetNetworkTime();
                if (result == DateTime.MinValue)
                {
                    result = DateTime.Now;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }
    }
}
