using System;

namespace ItemGroups
{
    /// <summary>
    /// The style of an item group: the common icons, or the kind of item it colours.
    /// </summary>
    [Flags]
    public enum BitFlags
    {
        None = 0,
        CommonIcon = 1,
        File = 2,
        Directory = 4,
        Drive = 8
    }
}
