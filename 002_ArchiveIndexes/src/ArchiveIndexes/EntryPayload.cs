using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ArchiveIndexes
{
    /// <summary>
    /// A group-icon resource (GRPICONDIR): the directory of the images that make up one icon.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct EntryPayload
    {
        public ushort Reserved;
        public ushort Type;
        public ushort Count;
        public EntryImage[] Images;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EntryPayload(Stream stream)
        {
            this = new EntryPayload();
            this.ReadFrom(stream);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFrom(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            this.Reserved = reader.ReadUInt16();
            this.Type = reader.ReadUInt16();
            this.Count = reader.ReadUInt16();
            this.Images = new EntryImage[this.Count];
            for (int i = 0; i < this.Images.Length; i++)
            {
                this.Images[i] = EntryImage.ReadFrom(reader);
                this.Images[i].Id = reader.ReadUInt16();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteTo(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(this.Reserved);
            writer.Write(this.Type);
            writer.Write(this.Count);
            foreach (EntryImage image in this.Images)
            {
                image.WriteTo(writer);
                writer.Write(image.Id);
            }
        }
    }

    /// <summary>
    /// One image of a group icon (GRPICONDIRENTRY); Id is the image's RT_ICON resource id.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct EntryImage
    {
        public byte Width;
        public byte Height;
        public byte ColorCount;
        public byte Reserved;
        public ushort Planes;
        public ushort BitCount;
        public uint BytesInRes;
        public ushort Id;

        /// <summary>
        /// Reads the fields a GRPICONDIRENTRY shares with an .ico's ICONDIRENTRY; the caller
        /// reads the last field (the resource id or the image's offset).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static EntryImage ReadFrom(BinaryReader reader)
        {
            return new EntryImage { Width = reader.ReadByte(), Height = reader.ReadByte(), ColorCount = reader.ReadByte(), Reserved = reader.ReadByte(), Planes = reader.ReadUInt16(), BitCount = reader.ReadUInt16(), BytesInRes = reader.ReadUInt32() };
        }

        /// <summary>
        /// Writes the fields ReadFrom reads; the caller writes the last field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(this.Width);
            writer.Write(this.Height);
            writer.Write(this.ColorCount);
            writer.Write(this.Reserved);
            writer.Write(this.Planes);
            writer.Write(this.BitCount);
            writer.Write(this.BytesInRes);
        }
    }
}
