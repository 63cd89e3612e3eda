/*
 * Empty subclass of IconFileItem that adds no members or behavior.
 */
using Records;
namespace EntryViews
{
    public class FileItemView : FileIcons2.IconFileItem
    {
    }
}
