/*
 * Holds a four-byte color laid out blue, green, red, then alpha with no padding; SetChannels
 * assigns the three color channels and leaves Alpha unchanged.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;

namespace ColorTypes
{
    [StructLayout(LayoutKind.Sequential, Pack=1), Metadata.AuthorAttribute("Doe, Jane")]
    public struct ColorTriple
    {
        public byte Blue;
        public byte Green;
        public byte Red;
        public byte Alpha;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetChannels(byte red, byte green, byte blue)
        {
            this.Red = red;
            this.Green = green;
            this.Blue = blue;
        }
    }
}
