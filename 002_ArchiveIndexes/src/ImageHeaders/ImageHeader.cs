/*
 * Holds an image header block and copies it between a stream and the struct as raw bytes. ReadFrom
 * marshals Marshal.SizeOf bytes from the stream onto every field. WriteTo copies the struct's
 * memory into a buffer of that size and writes it out. The fields up to BitCount take 16 bytes;
 * the total also depends on the layout of ImageDescriptor.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;

namespace ImageHeaders
{
    [StructLayout(LayoutKind.Sequential, Pack = 2), Metadata.AuthorAttribute("Doe, Jane")]
    public unsafe struct ImageHeader
    {
        /// <summary>
        /// Stored as read; ReadFrom does not compare it with the struct's own size.
        /// </summary>
        public uint Size;
        public uint Width;
        public uint Height;
        public ushort Planes;
        public ushort BitCount;
        public ImageDescriptor Compression;
        public uint SizeImage;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public uint ClrUsed;
        public uint ClrImportant;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImageHeader(Stream stream)
        {
            this = new ImageHeader();
            this.ReadFrom(stream);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFrom(Stream stream)
        {
            byte[] buffer = new byte[Marshal.SizeOf(typeof(ImageHeader))];
            stream.Read(buffer, 0, buffer.Length);
            fixed (byte* ptr = buffer)
            {
                this = (ImageHeader) Marshal.PtrToStructure((IntPtr) ptr, typeof(ImageHeader));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteTo(Stream stream)
        {
            byte[] buffer = new byte[Marshal.SizeOf(typeof(ImageHeader))];
            fixed (ImageHeader* ptr = &this)
            {
                Marshal.Copy((IntPtr) ptr, buffer, 0, Marshal.SizeOf(typeof(ImageHeader)));
            }
            stream.Write(buffer, 0, Marshal.SizeOf(typeof(ImageHeader)));
        }
    }
}
