/*
 * Reads and writes one group of resource items. A group is a type code, then, unless that code is
 * zero, an item count, four reserved bytes and that many fixed-size items. A zero type code marks
 * the end of a list of groups, so only its two bytes are read or written and Items stays null.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using ResourceItems;

namespace ResourceGroups
{
    [StructLayout(LayoutKind.Sequential, Pack = 2), Metadata.AuthorAttribute("Doe, Jane")]
    internal unsafe struct ResourceGroup
    {
        public ushort TypeCode;
        public ushort ItemCount;
        public uint Reserved;
        public ResourceItem[] Items;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceGroup(Stream stream)
        {
            this = new ResourceGroup();
            this.ReadFrom(stream);
        }

        [MethodImpl(MethodImplOptions.NoInlining), SpecialName]
        public RecordKind GetKind()
        {
            // Only the low byte selects the kind: TypeCode 0x8003 and 0x0003 both give kind 3.
            return (RecordKind) (this.TypeCode & 0xff);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFrom(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            this.TypeCode = reader.ReadUInt16();
            if (this.TypeCode != 0)
            {
                this.ItemCount = reader.ReadUInt16();
                this.Reserved = reader.ReadUInt32();
                // Elements are filled in place through the array index; calling ReadFrom on a copy
                // would leave the array entries zeroed.
                this.Items = new ResourceItem[this.ItemCount];
                for (int i = 0; i < this.Items.Length; i++)
                {
                    this.Items[i].ReadFrom(stream);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteTo(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(this.TypeCode);
            // Mirrors ReadFrom: a zero type code is written alone as the end marker.
            if (this.TypeCode == 0)
            {
                return;
            }
            writer.Write(this.ItemCount);
            writer.Write(this.Reserved);
            foreach (ResourceItem item in this.Items)
            {
                item.WriteTo(stream);
            }
        }
    }
}
