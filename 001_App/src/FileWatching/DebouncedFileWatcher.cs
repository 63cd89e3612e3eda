/*
 * Collapses bursts of file system events into one notification per file name. Each Created,
 * Changed or Deleted event adds the name to a pending list and restarts a one-shot timer. When the
 * timer finally fires, the list is taken and the handler is called once per name. A named mutex
 * guards the list between the watcher and timer threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Strings2;
namespace FileWatching
{
    /// <summary>
    /// 防止文件对象事件短时间多次触发
    /// </summary>
    public class DebouncedFileWatcher
    {
        private int delayMilliseconds = 1000;
        private Timer timer;
        private List<string> pendingNames;
        /// <summary>
        /// 用于通知处理的文件系统事件
        /// </summary>
        private FileSystemEventHandler notifyHandler;
        /// <summary>
        /// 文件系统事件对象
        /// </summary>
        private FileSystemWatcher watcher;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DebouncedFileWatcher(FileSystemEventHandler handler)
            : this(handler, 1000)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DebouncedFileWatcher(FileSystemEventHandler handler, int delay)
        {
            // Overwritten by the delay argument below, and the one-argument constructor passes
            // 1000.
            delayMilliseconds = 1000;
            pendingNames = new List<string>();
            watcher = new FileSystemWatcher();
            // Created disarmed, and OnFileEvent arms it.
            timer = new Timer(OnTimerElapsed, null, Timeout.Infinite, Timeout.Infinite);
            delayMilliseconds = delay;
            notifyHandler = handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartWatching(string path, string filter)
        {
            watcher.Path = path;
            watcher.Filter = filter;
            watcher.Created += OnFileEvent;
            watcher.Changed += OnFileEvent;
            watcher.Deleted += OnFileEvent;
            // Events start only here, and each call adds another subscription of OnFileEvent to
            // each of the three events.
            watcher.EnableRaisingEvents = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnFileEvent(object sender, System.IO.FileSystemEventArgs e)
        {
            Mutex mutex = new Mutex(false, StringTable.GetString(3802));
            mutex.WaitOne();
            if (!pendingNames.Contains(e.Name))
            {
                pendingNames.Add(e.Name);
            }
            mutex.ReleaseMutex();
            mutex.Dispose();
            // Restarting the one-shot timer on every event means the handler runs only after
            // delayMilliseconds pass with no new event.
            timer.Change(delayMilliseconds, Timeout.Infinite);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTimerElapsed(object state)
        {
            List<string> list = new List<string>();
            Mutex mutex = new Mutex(false, StringTable.GetString(3802));
            mutex.WaitOne();
            list.AddRange(pendingNames);
            pendingNames.Clear();
            mutex.ReleaseMutex();
            mutex.Dispose();
            foreach (string item in list)
            {
                // Runs on a thread-pool timer thread. The real change type and directory are not
                // kept, so each call carries Changed, an empty directory and the bare name.
                notifyHandler(this, new FileSystemEventArgs(WatcherChangeTypes.Changed, string.Empty, item));
            }
        }
    }
}
