/*
 * Delegate signatures for a finished download and for one download task.
 */
using Downloads.Tasks;

namespace Downloads.Events
{
    public delegate void DownloadCompletedHandler(object sender, DownloadCompletedEventArgs e);

    public delegate void DownloadTaskHandler(object sender, DownloadTask task);
}
