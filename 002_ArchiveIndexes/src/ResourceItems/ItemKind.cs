using System;

namespace ResourceItems
{
    /// <summary>
    /// NE resource flags (NAMEINFO rnFlags).
    /// </summary>
    [Flags]
    internal enum ItemKind : ushort
    {
        Moveable = 0x10,
        Pure = 0x20,
        Preload = 0x40,
        Discardable = 0x1000
    }
}
