/*
 * Download kinds, as an enum that declares no named values.
 */
namespace Downloads
{
    public enum DownloadType
    {
    }
}
