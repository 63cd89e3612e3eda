using System.IO;
using System.Runtime.CompilerServices;

namespace ArchiveIndexes
{
    /// <summary>
    /// The bytes of one RT_ICON resource (one image), as stored in its sectors.
    /// </summary>
    internal struct ResourceBlob
    {
        public byte[] Data;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceBlob(Stream stream, int count)
        {
            this.Data = new BinaryReader(stream).ReadBytes(count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteTo(Stream stream)
        {
            stream.Write(this.Data, 0, this.Data.Length);
        }
    }
}
