using System;
using System.Management;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web.Security;
using System.Windows.Threading;
using System.Xml.XPath;

namespace DelayedDispatch
{
    /// <summary>
    /// 线程调度帮助类
    /// </summary>
    public class DelayedDispatcher
    {
        /// <summary>
        /// 执行事件
        /// </summary>
        /// <param name="action">目标事件</param>
        /// <param name="delay">延时时间（毫秒）</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InvokeDelayed(System.Action action, int delay = 500)
        {
            // Captures the calling thread's dispatcher now; on a thread without one,
            // CurrentDispatcher creates one. The sleep then runs on the thread pool, so the caller
            // is not blocked.
            new Action<Dispatcher, System.Action, int>(SleepThenInvoke).BeginInvoke(Dispatcher.CurrentDispatcher, action, delay, null, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SleepThenInvoke(Dispatcher dispatcher, System.Action action, int delay)
        {
            // Blocks a pool thread for delay ms, then queues the action at Normal priority (the
            // default) without waiting for it.
            Thread.Sleep(delay);
            dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
        }
    }
}
