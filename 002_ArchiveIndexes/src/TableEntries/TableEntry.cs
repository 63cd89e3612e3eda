/*
 * Reads an entry made of a four-byte tag followed by two fixed-layout records. Each record is
 * marshaled from exactly Marshal.SizeOf bytes of the stream, in that order. Only reading is
 * provided; the struct has no write method.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;

namespace TableEntries
{
    [StructLayout(LayoutKind.Sequential, Pack = 2), Metadata.AuthorAttribute("Doe, Jane")]
    internal unsafe struct TableEntry
    {
        public uint Tag;
        public LeadingRecord Leading;
        public TrailingRecord Trailing;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TableEntry(Stream stream)
        {
            this = new TableEntry();
            this.ReadFrom(stream);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFrom(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            // The tag is read little-endian through BinaryReader before the raw record bytes; the
            // reader and the direct stream reads advance the same stream position.
            this.Tag = reader.ReadUInt32();
            byte[] buffer = new byte[Marshal.SizeOf(typeof(LeadingRecord))];
            stream.Read(buffer, 0, buffer.Length);
            fixed (byte* ptr = buffer)
            {
                this.Leading = (LeadingRecord) Marshal.PtrToStructure((IntPtr) ptr, typeof(LeadingRecord));
            }
            // A fresh buffer sized for the second record, since the two records can differ in
            // size.
            buffer = new byte[Marshal.SizeOf(typeof(TrailingRecord))];
            stream.Read(buffer, 0, buffer.Length);
            fixed (byte* ptr2 = buffer)
            {
                this.Trailing = (TrailingRecord) Marshal.PtrToStructure((IntPtr) ptr2, typeof(TrailingRecord));
            }
        }
    }
}
