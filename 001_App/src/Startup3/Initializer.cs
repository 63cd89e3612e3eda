/*
 * Declares Initializer, an internal class that has no members.
 */
namespace Startup3
{
    internal class Initializer
    {
    }
}
