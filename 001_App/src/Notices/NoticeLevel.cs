/*
 * Notice levels, as an enum that declares no named values.
 */
namespace Notices
{
    public enum NoticeLevel
    {
    }
}
