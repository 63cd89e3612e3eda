/*
 * Carries the outcome of a finished download together with the DownloadTask it belongs to,
 * recovered from the user state object.
 */
using System;
using System.ComponentModel;
using Downloads.Tasks;

namespace Downloads.Events
{
    public class DownloadCompletedEventArgs : AsyncCompletedEventArgs
    {
        private DownloadTask task;

        public DownloadTask GetTask()
        { return task; }
        public void SetTask(DownloadTask value)
        { task = value; }

        public DownloadCompletedEventArgs(System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            // The user state must be a DownloadTask or null; any other object makes this cast
            // throw InvalidCastException.
            SetTask((DownloadTask)userState);
        }
    }
}
