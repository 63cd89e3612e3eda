/*
 * Downloads update files with WebClient and tracks each one as a DownloadTask. Each start call
 * clears the task list and begins a download per item, asynchronously by default. WebClient
 * callbacks write progress, speed and completion into the task. A once-a-second Windows Forms
 * timer passes each running, unfinished task to the task-updated handlers, and the completed
 * handlers are called once per finished download. Handlers are added and removed with lock-free
 * compare-and-swap loops.
 */
using System;
using System.Net;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using App.Update;
using Downloads.Events;
using Downloads.Tasks;
using SizeFormatting;

namespace Downloads
{
    public class FileDownloader
    {
        private DownloadCompletedHandler downloadCompleted;
        private DownloadTaskHandler taskUpdated;
        private List<DownloadTask> tasks;
        private System.Windows.Forms.Timer timer;

        public FileDownloader()
        {
            tasks = new List<DownloadTask>();
            timer = new System.Windows.Forms.Timer();
            timer.Tick += OnTimerTick;
        }

        public void AddCompleted(DownloadCompletedHandler value)
        {
            DownloadCompletedHandler current = downloadCompleted;
            DownloadCompletedHandler previous;
            do
            {
                previous = current;
                // Builds the new invocation list from the value just read; CompareExchange stores
                // it only if no other thread changed the field meanwhile, otherwise the loop
                // retries with the newer value.
                DownloadCompletedHandler combined = (DownloadCompletedHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref downloadCompleted, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void RemoveCompleted(DownloadCompletedHandler value)
        {
            DownloadCompletedHandler current = downloadCompleted;
            DownloadCompletedHandler previous;
            do
            {
                previous = current;
                // Same retry loop as AddCompleted, removing the handler; removing one that was
                // never added leaves the list unchanged.
                DownloadCompletedHandler remaining = (DownloadCompletedHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref downloadCompleted, remaining, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void AddTaskUpdated(DownloadTaskHandler value)
        {
            DownloadTaskHandler current = taskUpdated;
            DownloadTaskHandler previous;
            do
            {
                previous = current;
                DownloadTaskHandler combined = (DownloadTaskHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref taskUpdated, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void RemoveTaskUpdated(DownloadTaskHandler value)
        {
            DownloadTaskHandler current = taskUpdated;
            DownloadTaskHandler previous;
            do
            {
                previous = current;
                DownloadTaskHandler remaining = (DownloadTaskHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref taskUpdated, remaining, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        /// <summary>
        /// Downloads synchronously and catches every exception, so the call returns normally
        /// whether or not the file was written.
        /// </summary>
        public static void TryDownloadFile(String page, String path)
        {
            try
            {
                using (WebClient client = new WebClient())
                    client.DownloadFile(page, path);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// It handles the item current progress to set.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The arguments that holds the nedded information.</param>
        private void OnTimerTick(object sender, EventArgs e)
        {
            if (tasks.Count > 0)
            {
                foreach (DownloadTask item in tasks)
                {
                    // Tasks that are complete, or have had no progress event yet, are skipped; the
                    // handlers get a null sender and the task itself.
                    if (item.IsDownloading() && !item.IsCompleted() && taskUpdated != null)
                    {
                        taskUpdated.Invoke(null, item);
                    }
                }
            }
        }

        public void StartDownload(UpdateInfo item, int thread_max = 3)
        {
            timer.Enabled = true;
            timer.Interval = 1000;
            // Clearing the list means the timer reports only the downloads from this call.
            tasks.Clear();
            DownloadTask task = new DownloadTask(item);
            tasks.Add(task);
            BeginDownload(task);
        }

        public void StartDownloads(IEnumerable<UpdateInfo> items, int thread_max = 3)
        {
            // This limit applies to the whole process's thread pool, not only to these downloads.
            ThreadPool.SetMaxThreads(thread_max, thread_max);
            // The timer is started only when there is at least one item; items is enumerated once
            // here and again in the loop.
            if (items.Count() > 0)
            {
                timer.Enabled = true;
                timer.Interval = 1000;
            }
            tasks.Clear();
            foreach (UpdateInfo item in items)
            {
                DownloadTask task = new DownloadTask(item);
                tasks.Add(task);
                BeginDownload(task);
            }
        }

        private void BeginDownload(DownloadTask item)
        {
            // The start time is recorded before the request because the speed calculation divides
            // the bytes received by the time elapsed since this moment.
            item.SetStartTime(DateTime.Now);
            WebClient client = new WebClient();
            String url = item.GetSource().DownloadUrl;
            String path = item.GetSource().LocalPath;

            if (item.IsAsync())
            {
                client.DownloadProgressChanged += OnDownloadProgressChanged;
                client.DownloadFileCompleted += OnDownloadFileCompleted;
                // The task is passed as user state so both callbacks can recover it; the client is
                // disposed in OnDownloadFileCompleted.
                client.DownloadFileAsync(new Uri(url), path, item);
            }
            else
            {
                // The blocking path raises no progress or completion events, so the task's flags
                // are not updated here.
                using (client)
                    client.DownloadFile(new Uri(url), path);
            }
        }

        private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            DownloadTask item = (DownloadTask)e.UserState;
            item.SetLastUpdated(DateTime.Now);
            item.SetDownloading(true);
            item.SetBytesTotal(e.TotalBytesToReceive);
            item.SetPercentComplete(e.ProgressPercentage);
            // Example: 3,000,000 bytes after 2 seconds gives 1,500,000 bytes per second, formatted
            // to two decimals with a suffix added.
            double seconds = (DateTime.Now - item.GetStartTime()).TotalSeconds;
            // The seconds > 0 check avoids dividing by zero, which would give infinity and make
            // Convert.ToDecimal throw.
            item.SetSpeed(ByteSizeFormatter.FormatSize(Convert.ToDecimal(seconds > 0 ? e.BytesReceived / seconds : 0), 2) + Strings2.StringTable.GetString(10266));
        }

        /// <summary>
        /// It handles the asynchronous download completion.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The arguments that holds the nedded information.</param>
        private void OnDownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            DownloadTask item = (DownloadTask)e.UserState;
            item.SetLastUpdated(DateTime.Now);
            // A task is marked complete after errors and cancellation too, which stops the timer
            // from reporting it; the handlers can check Error and Cancelled.
            item.SetCompleted(true);
            if (downloadCompleted != null)
            {
                downloadCompleted.Invoke(sender, new DownloadCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
            ((WebClient)sender).Dispose();
        }
    }
}
