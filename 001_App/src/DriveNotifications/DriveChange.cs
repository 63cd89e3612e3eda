/*
 * How a drive changed; None, the default value 0, means no change.
 */
namespace DriveNotifications
{
    public enum DriveChange
    {
        None = 0,
        Arrived = 1,
        Removed = 2
    }
}
