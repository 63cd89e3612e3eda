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
        public ushort Slot01;
        public sbyte Slot02;
        public sbyte Slot03;
        public ushort Slot04;
        public ushort Slot05;
        public uint Slot06;
        public ushort Slot07;
        public ushort Slot08;
        public ushort Slot09;
        public ushort Slot10;
        public uint Slot11;
        public uint Slot12;
        public ushort Slot13;
        public ushort Slot14;
        public ushort Slot15;
        public ushort Slot16;
        public ushort Slot17;
        public ushort Slot18;
        public ushort Slot19;
        public ushort Slot20;
        public uint Slot21;
        public ushort Slot22;
        public ushort Slot23;
        public ushort Slot24;
        public byte Slot25;
        public byte Slot26;
        public ushort Slot27;
        public ushort Slot28;
        public ushort Slot29;
        public ushort Slot30;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExtendedHeader(Stream stream)
        {
            this = new ExtendedHeader();
            this.ReadFrom(stream);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFrom(Stream stream)
        {
            byte[] buffer = new byte[Marshal.SizeOf(typeof(ExtendedHeader))];
            stream.Read(buffer, 0, buffer.Length);
            fixed (byte* ptr = buffer)
            {
                this = (ExtendedHeader) Marshal.PtrToStructure((IntPtr) ptr, typeof(ExtendedHeader));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteTo(Stream stream)
        {
            byte[] buffer = new byte[Marshal.SizeOf(typeof(ExtendedHeader))];
            fixed (ExtendedHeader* ptr = &this)
            {
                Marshal.Copy((IntPtr) ptr, buffer, 0, Marshal.SizeOf(typeof(ExtendedHeader)));
            }
            stream.Write(buffer, 0, Marshal.SizeOf(typeof(ExtendedHeader)));
        }
    }
}
