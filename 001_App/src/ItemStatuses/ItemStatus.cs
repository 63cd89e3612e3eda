/*
 * Item statuses, as an enum that declares no named values.
 */
namespace ItemStatuses
{
    public enum ItemStatus
    {
    }
}
