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
        [StructLayout(LayoutKind.Sequential, Size=8), UnsafeValueType]
        public struct ExtraBlockA
        {
            public short FixedElementField;
        }

        [StructLayout(LayoutKind.Sequential, Size=20), UnsafeValueType]
        public struct ExtraBlockB
        {
            public short FixedElementField;
        }


        public ushort Word01;
        public ushort Word02;
        public ushort Word03;
        public ushort Word04;
        public ushort Word05;
        public ushort Word06;
        public ushort Word07;
        public ushort Word08;
        public ushort Word09;
        public ushort Word10;
        public ushort Word11;
        public ushort Word12;
        public ushort Word13;
        public ushort Word14;
        public FileHeader.ExtraBlockA BlockA;
        public ushort Word15;
        public ushort Word16;
        public FileHeader.ExtraBlockB BlockB;
        public uint Checksum;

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
