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
        public uint Value01;
        public uint Value02;
        public uint Value03;
        public ushort Value04;
        public ushort Value05;
        public ImageDescriptor Descriptor;
        public uint Value06;
        public int Value07;
        public int Value08;
        public uint Value09;
        public uint Value10;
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
