using System;

namespace Metadata
{
    /// <summary>
    /// Names the author of a record layout; it carries no behaviour.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class AuthorAttribute : Attribute
    {
        public AuthorAttribute(string name)
        {
        }
    }
}
