/*
 * Declares VersionKind, an enum with no named members.
 */
namespace Versions
{
    public enum VersionKind
    {
    }
}
