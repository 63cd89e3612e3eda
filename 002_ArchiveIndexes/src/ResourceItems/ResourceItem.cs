/*
 * Holds one twelve-byte record of six ushorts, copied between a stream and the struct as raw
 * bytes, and exposes its id and kind. ReadFrom marshals Marshal.SizeOf bytes onto the struct;
 * WriteTo copies the struct's memory back out in the same layout.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace ResourceItems
{
    [StructLayout(LayoutKind.Sequential, Pack = 2), Metadata.AuthorAttribute("Doe, Jane")]
    internal unsafe struct ResourceItem
    {
        /// <summary>
        /// Start of the item's data in sectors; ArchiveIndex multiplies it by its sector size.
        /// </summary>
        public ushort Position;
        /// <summary>
        /// Length of the item's data in sectors, scaled the same way.
        /// </summary>
        public ushort Size;
        public ushort KindCode;
        public ushort RawId;
        public ushort Handle;
        public ushort Usage;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceItem(Stream stream)
        {
            this = new ResourceItem();
            this.ReadFrom(stream);
        }

        /// <summary>
        /// Clears bit 15 when it is set, so 0x8005 yields 5 while 0x0005 passes through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), SpecialName]
        public ushort GetId()
        {
            if (this.RawId < 0x8000)
            {
                return this.RawId;
            }
            return (ushort) (this.RawId & 0x7FFF);
        }

        /// <summary>
        /// Casts KindCode directly with no range check, so an unknown code comes back as an
        /// undefined enum value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), SpecialName]
        public ItemKind GetItemKind()
        {
            return (ItemKind) this.KindCode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFrom(Stream stream)
        {
            byte[] buffer = new byte[Marshal.SizeOf(typeof(ResourceItem))];
            stream.Read(buffer, 0, buffer.Length);
            fixed (byte* ptr = buffer)
            {
                this = (ResourceItem) Marshal.PtrToStructure((IntPtr) ptr, typeof(ResourceItem));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteTo(Stream stream)
        {
            byte[] buffer = new byte[Marshal.SizeOf(typeof(ResourceItem))];
            fixed (ResourceItem* ptr = &this)
            {
                Marshal.Copy((IntPtr) ptr, buffer, 0, Marshal.SizeOf(typeof(ResourceItem)));
            }
            stream.Write(buffer, 0, Marshal.SizeOf(typeof(ResourceItem)));
        }
    }
}
