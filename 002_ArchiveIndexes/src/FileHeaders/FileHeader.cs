/*
 * Holds a fixed 64-byte leading header and copies it between a stream and the struct as raw bytes.
 * ReadFrom marshals Marshal.SizeOf bytes onto the struct, and WriteTo copies the struct's memory
 * back out. With Pack = 2, the fourteen leading ushorts take 28 bytes, the two reserved blocks
 * take 8 and 20, and NewHeaderOffset sits at byte 60.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;

namespace FileHeaders
{
    [StructLayout(LayoutKind.Sequential, Pack = 2), Metadata.AuthorAttribute("Doe, Jane")]
    internal unsafe struct FileHeader
    {
        /// <summary>
        /// Size=8 reserves eight bytes although only one short is declared, so the layout keeps
        /// room for four shorts.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size=8), UnsafeValueType]
        public struct ExtraBlockA
        {
            public short FixedElementField;
        }

        /// <summary>
        /// Likewise Size=20 reserves room for ten shorts in the layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size=20), UnsafeValueType]
        public struct ExtraBlockB
        {
            public short FixedElementField;
        }


        public ushort Magic;
        public ushort BytesOnLastPage;
        public ushort PageCount;
        public ushort RelocationCount;
        public ushort HeaderParagraphs;
        public ushort MinExtraParagraphs;
        public ushort MaxExtraParagraphs;
        public ushort InitialSs;
        public ushort InitialSp;
        public ushort Checksum;
        public ushort InitialIp;
        public ushort InitialCs;
        public ushort RelocationTableOffset;
        public ushort OverlayNumber;
        public FileHeader.ExtraBlockA Reserved;
        public ushort OemId;
        public ushort OemInfo;
        public FileHeader.ExtraBlockB Reserved2;
        /// <summary>
        /// Read and written as a plain value in the block's last four bytes; this struct does no
        /// seeking with it.
        /// </summary>
        public uint NewHeaderOffset;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FileHeader(Stream stream)
        {
            this = new FileHeader();
            this.ReadFrom(stream);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFrom(Stream stream)
        {
            byte[] buffer = new byte[Marshal.SizeOf(typeof(FileHeader))];
            stream.Read(buffer, 0, buffer.Length);
            fixed (byte* ptr = buffer)
            {
                this = (FileHeader) Marshal.PtrToStructure((IntPtr) ptr, typeof(FileHeader));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteTo(Stream stream)
        {
            byte[] buffer = new byte[Marshal.SizeOf(typeof(FileHeader))];
            fixed (FileHeader* ptr = &this)
            {
                Marshal.Copy((IntPtr) ptr, buffer, 0, Marshal.SizeOf(typeof(FileHeader)));
            }
            stream.Write(buffer, 0, Marshal.SizeOf(typeof(FileHeader)));
        }
    }
}
