/*
 * Holds the state of one download: its UpdateInfo source, mode and progress values. FileDownloader
 * writes these from WebClient callbacks, while its timer and callers read them.
 */
using App.Update;
using System;

namespace Downloads.Tasks
{
    public class DownloadTask
    {
        private UpdateInfo source;
        private String speed;
        private long bytesTotal;
        private int percentComplete;
        private Boolean isAsync;
        private Boolean isDownloading;
        private Boolean isCompleted;
        private DateTime startTime;
        private DateTime lastUpdated;

        public DownloadTask(UpdateInfo item)
        {
            // New tasks download asynchronously unless SetAsync(false) is called before the
            // download begins.
            isAsync = true;
            source = item;
        }

        public UpdateInfo GetSource()
        { return source; }
        public void SetSource(UpdateInfo value)
        { source = value; }

        public String GetSpeed()
        { return speed; }
        public void SetSpeed(String value)
        { speed = value; }

        public long GetBytesTotal()
        { return bytesTotal; }
        public void SetBytesTotal(long value)
        { bytesTotal = value; }

        public int GetPercentComplete()
        { return percentComplete; }
        public void SetPercentComplete(int value)
        { percentComplete = value; }

        public Boolean IsAsync()
        { return isAsync; }
        public void SetAsync(Boolean value)
        { isAsync = value; }

        /// <summary>
        /// Set to true by the first progress event and not cleared again, even after completion.
        /// </summary>
        public bool IsDownloading()
        { return isDownloading; }
        public void SetDownloading(Boolean value)
        { isDownloading = value; }

        public bool IsCompleted()
        { return isCompleted; }
        public void SetCompleted(Boolean value)
        { isCompleted = value; }

        #region Data not viewable.
        /// <summary>
        /// Start and last-update times are internal, so they can be reached only from code in the
        /// same assembly, such as FileDownloader.
        /// </summary>
        internal DateTime GetStartTime()
        { return startTime; }
        internal void SetStartTime(DateTime value)
        { startTime = value; }

        internal DateTime GetLastUpdated()
        { return lastUpdated; }
        internal void SetLastUpdated(DateTime value)
        { lastUpdated = value; }
        #endregion

        public String Percent
        {
            // Joins the whole-number percentage with a suffix from the string table.
            get { return GetPercentComplete() + Strings2.StringTable.GetString(10274); }
        }
    }
}
