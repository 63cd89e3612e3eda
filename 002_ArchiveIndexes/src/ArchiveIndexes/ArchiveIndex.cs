/*
 * Parses and rewrites a resource index. The index holds a 16-bit sector shift, then a run of
 * resource groups ended by a group whose type code is zero, then a name table of length-prefixed
 * strings ended by a zero byte. The constructor runs ReadFrom, and that must happen before any
 * other method, because Groups and NameBlob stay null until then. The entry and blob methods each
 * use only the first group of the kind they want. They seek to each item's Position, scaled by the
 * sector size, from the start of the stream they are given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;
using System.Text;
using ResourceGroups;

namespace ArchiveIndexes
{
    [StructLayout(LayoutKind.Sequential, Pack = 2), Metadata.AuthorAttribute("Doe, Jane")]
    internal unsafe struct ArchiveIndex
    {
        /// <summary>
        /// Power of two that scales every item Position and Size; the lookups mask it to 0–31
        /// before shifting.
        /// </summary>
        public ushort SectorShift;
        public ResourceGroup[] Groups;
        /// <summary>
        /// Written where the zero type code that ended the group list was read; ReadFrom sets it to
        /// zero so WriteTo reproduces that end marker.
        /// </summary>
        public ushort EndTypes;
        /// <summary>
        /// Names as stored, each a length byte followed by that many bytes, without the final zero;
        /// Terminator supplies that zero on write.
        /// </summary>
        public byte[] NameBlob;
        public byte Terminator;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArchiveIndex(Stream stream)
        {
            this = new ArchiveIndex();
            this.ReadFrom(stream);
        }

        /// <summary>
        /// Splits NameBlob back into strings. It reads a length byte, decodes that many following
        /// bytes with the code page given by the constant, then skips past them. A blob of
        /// 2,'A','B',1,'C' yields "AB" and "C"; an empty blob yields an empty array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), SpecialName]
        public string[] ReadNameTable()
        {
            List<string> list = new List<string>();
            int index = 0;
            while (index < this.NameBlob.Length)
            {
                byte count = this.NameBlob[index++];
                list.Add(Encoding.GetEncoding(0x4e3).GetString(this.NameBlob, index, count));
                index += count;
            }
            return list.ToArray();
        }

        /// <summary>
        /// Reads in the same order WriteTo writes. The group loop stops at the first group whose
        /// TypeCode is zero; that group has consumed only its two type bytes and is not kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFrom(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            this.SectorShift = reader.ReadUInt16();
            List<ResourceGroup> list = new List<ResourceGroup>();
            for (ResourceGroup item = new ResourceGroup(stream); item.TypeCode != 0; item = new ResourceGroup(stream))
            {
                list.Add(item);
            }
            this.Groups = list.ToArray();
            this.EndTypes = 0;
            this.NameBlob = new byte[0];
            // A zero length byte ends the table. The buffer is rebuilt for every name so NameBlob
            // keeps the length prefixes: names of 3 and 2 bytes end up as a 7-byte blob.
            byte length = reader.ReadByte();
            while (length != 0)
            {
                byte[] buffer = new byte[this.NameBlob.Length + length + 1];
                this.NameBlob.CopyTo(buffer, 0);
                buffer[this.NameBlob.Length] = length;
                stream.Read(buffer, this.NameBlob.Length + 1, length);
                this.NameBlob = buffer;
                length = reader.ReadByte();
            }
            this.Terminator = 0;
        }

        /// <summary>
        /// Emits the shift, each group, the zero EndTypes word, the name blob with its prefixes and
        /// the zero Terminator, matching what ReadFrom consumed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteTo(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(this.SectorShift);
            foreach (ResourceGroup group in this.Groups)
            {
                group.WriteTo(stream);
            }
            writer.Write(this.EndTypes);
            writer.Write(this.NameBlob);
            writer.Write(this.Terminator);
        }

        /// <summary>
        /// Returns one EntryPayload per item of the first GroupIcon group, each read at its scaled
        /// Position; with no such group the list is empty and the stream is not moved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<EntryPayload> ReadEntries(Stream stream)
        {
            List<EntryPayload> list = new List<EntryPayload>();
            int index = 0;
            while (index < this.Groups.Length)
            {
                if (this.Groups[index].GetKind() == RecordKind.GroupIcon)
                {
                    for (int i = 0; i < this.Groups[index].Items.Length; i++)
                    {
                        // Masking keeps the shift within 0–31; with SectorShift 4 a sector is 16
                        // bytes and Position 0x20 lands at offset 512.
                        int sectorSize = 1 << (this.SectorShift & 0x1f);
                        long offset = this.Groups[index].Items[i].Position * sectorSize;
                        stream.Seek(offset, SeekOrigin.Begin);
                        EntryPayload item = new EntryPayload(stream);
                        list.Add(item);
                    }
                    break;
                }
                index++;
            }
            return list;
        }

        /// <summary>
        /// Writes entries[j] at the offset of item j of the first GroupIcon group. The list must
        /// therefore be in the order ReadEntries returned and hold at least as many elements as
        /// that group has items; the list indexer throws otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteEntries(Stream stream, List<EntryPayload> entries)
        {
            for (int i = 0; i < this.Groups.Length; i++)
            {
                if (this.Groups[i].GetKind() == RecordKind.GroupIcon)
                {
                    for (int j = 0; j < this.Groups[i].Items.Length; j++)
                    {
                        int sectorSize = 1 << (this.SectorShift & 0x1f);
                        long offset = this.Groups[i].Items[j].Position * sectorSize;
                        stream.Seek(offset, SeekOrigin.Begin);
                        entries[j].WriteTo(stream);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Reads one ResourceBlob per item of the first Icon group, keyed by the item's id with bit
        /// 15 cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<ushort, ResourceBlob> ReadBlobs(Stream stream)
        {
            Dictionary<ushort, ResourceBlob> dictionary = new Dictionary<ushort, ResourceBlob>();
            int index = 0;
            while (index < this.Groups.Length)
            {
                if (this.Groups[index].GetKind() == RecordKind.Icon)
                {
                    this.ReadNameTable();
                    for (int i = 0; i < this.Groups[index].Items.Length; i++)
                    {
                        int sectorSize = 1 << (this.SectorShift & 0x1f);
                        long offset = (long) this.Groups[index].Items[i].Position * sectorSize;
                        // The length is also counted in sectors: Size 3 with 16-byte sectors gives
                        // 48 bytes.
                        long length = (long) sectorSize * this.Groups[index].Items[i].Size;
                        // Rejects offsets or lengths that fall outside the stream, and any length
                        // too large for the int count given to ResourceBlob, before seeking.
                        if (offset < 0 || length < 0 || offset > stream.Length || length > stream.Length - offset || length > int.MaxValue)
                        {
                            throw new InvalidDataException("Resource data extends past the end of the file.");
                        }
                        stream.Seek(offset, SeekOrigin.Begin);
                        ushort id = this.Groups[index].Items[i].GetId();
                        int count = (int) length;
                        // Dictionary.Add throws on a repeated key; since GetId drops bit 15, raw
                        // ids 0x0005 and 0x8005 both map to 5 and collide.
                        dictionary.Add(id, new ResourceBlob(stream, count));
                    }
                    break;
                }
                index++;
            }
            return dictionary;
        }

        /// <summary>
        /// Writes each blob back at its item's offset in the first Icon group, looked up by GetId;
        /// the dictionary needs a key for every item or the indexer throws KeyNotFoundException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteBlobs(Stream stream, Dictionary<ushort, ResourceBlob> blobs)
        {
            for (int i = 0; i < this.Groups.Length; i++)
            {
                if (this.Groups[i].GetKind() == RecordKind.Icon)
                {
                    this.ReadNameTable();
                    for (int j = 0; j < this.Groups[i].Items.Length; j++)
                    {
                        int sectorSize = 1 << (this.SectorShift & 0x1f);
                        long offset = this.Groups[i].Items[j].Position * sectorSize;
                        stream.Seek(offset, SeekOrigin.Begin);
                        ushort key = this.Groups[i].Items[j].GetId();
                        blobs[key].WriteTo(stream);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Lists the ids of the first GroupIcon group's items in item order, the same order
        /// ReadEntries and WriteEntries use; the stream argument is not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ushort> ReadEntryIds(Stream stream)
        {
            List<ushort> list = new List<ushort>();
            int index = 0;
            while (index < this.Groups.Length)
            {
                if (this.Groups[index].GetKind() == RecordKind.GroupIcon)
                {
                    for (int i = 0; i < this.Groups[index].Items.Length; i++)
                    {
                        list.Add(this.Groups[index].Items[i].GetId());
                    }
                    break;
                }
                index++;
            }
            return list;
        }
    }
}
