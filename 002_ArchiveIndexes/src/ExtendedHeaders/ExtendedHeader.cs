/*
 * Maps a fixed header block field by field onto a struct and copies it between a stream and the
 * struct as raw bytes. ReadFrom fills a buffer of Marshal.SizeOf bytes and marshals it over the
 * whole struct. WriteTo copies the struct's memory into a buffer of the same size and writes it
 * out. All fields are plain integers, so with Pack = 2 the block is 64 bytes. When the read fills
 * the buffer, a read followed by a write emits those same bytes.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;

namespace ExtendedHeaders
{
    [StructLayout(LayoutKind.Sequential, Pack = 2), Metadata.AuthorAttribute("Doe, Jane")]
    internal unsafe struct ExtendedHeader
    {
        public ushort Magic;
        public sbyte LinkerVersion;
        public sbyte LinkerRevision;
        public ushort EntryTableOffset;
        public ushort EntryTableSize;
        public uint Crc;
        public ushort Flags;
        public ushort AutoDataSegment;
        public ushort HeapSize;
        public ushort StackSize;
        public uint InitialCsIp;
        public uint InitialSsSp;
        public ushort SegmentCount;
        public ushort ModuleReferenceCount;
        public ushort NonResidentNameTableSize;
        public ushort SegmentTableOffset;
        public ushort ResourceTableOffset;
        public ushort ResidentNameTableOffset;
        public ushort ModuleReferenceTableOffset;
        public ushort ImportedNameTableOffset;
        public uint NonResidentNameTableOffset;
        public ushort MovableEntryCount;
        public ushort AlignmentShift;
        public ushort ResourceSegmentCount;
        public byte TargetOs;
        public byte OtherFlags;
        public ushort ReturnThunksOffset;
        public ushort SegmentReferenceThunksOffset;
        public ushort SwapArea;
        public ushort ExpectedWindowsVersion;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExtendedHeader(Stream stream)
        {
            this = new ExtendedHeader();
            this.ReadFrom(stream);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFrom(Stream stream)
        {
            // Only the buffer length is requested from the stream; if fewer bytes arrive, the rest
            // of the buffer stays zero and the trailing fields read as zero.
            byte[] buffer = new byte[Marshal.SizeOf(typeof(ExtendedHeader))];
            stream.Read(buffer, 0, buffer.Length);
            fixed (byte* ptr = buffer)
            {
                // Assigning to this replaces every field at once, discarding any values set before
                // the call.
                this = (ExtendedHeader) Marshal.PtrToStructure((IntPtr) ptr, typeof(ExtendedHeader));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteTo(Stream stream)
        {
            byte[] buffer = new byte[Marshal.SizeOf(typeof(ExtendedHeader))];
            // Pinning this gives Marshal.Copy a stable address; because every field is a plain
            // integer, the struct's memory matches the marshaled layout.
            fixed (ExtendedHeader* ptr = &this)
            {
                Marshal.Copy((IntPtr) ptr, buffer, 0, Marshal.SizeOf(typeof(ExtendedHeader)));
            }
            stream.Write(buffer, 0, Marshal.SizeOf(typeof(ExtendedHeader)));
        }
    }
}
