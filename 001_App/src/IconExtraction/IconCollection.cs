using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ArchiveIndexes;
using ExtendedHeaders;
using FileHeaders;
using IconFiles;
using ResourceGroups;
using ResourceItems;

namespace IconExtraction
{
    /// <summary>
    /// A list of icons that reads and writes icon libraries (see CollectionFormat). Reading tells
    /// the form from the content: "MZ" starts an NE module, an .ico header one .ico (read as one
    /// icon), "&lt;" the text form. Other content, a PE module among it, yields no icons.
    /// </summary>
    public class IconCollection : List<IconEntry>
    {
        public void LoadFromFile(string file)
        {
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                this.LoadFromStream(stream);
            }
        }

        /// <summary>
        /// Adds the icons of the library the stream holds from its start.
        /// </summary>
        public void LoadFromStream(Stream stream)
        {
            byte[] head = new byte[4];
            stream.Seek(0, SeekOrigin.Begin);
            int count = stream.Read(head, 0, head.Length);
            stream.Seek(0, SeekOrigin.Begin);
            if (count >= 2 && head[0] == 'M' && head[1] == 'Z')
            {
                this.ReadModule(stream);
            }
            else if (count == 4 && head[0] == 0 && head[1] == 0 && head[2] == 1 && head[3] == 0)
            {
                IconEntry entry = new IconEntry((this.Count + 1).ToString());
                entry.SetIconData(stream);
                this.Add(entry);
            }
            else
            {
                string text = new StreamReader(stream).ReadToEnd();
                if (text.TrimStart().StartsWith("<"))
                {
                    foreach (XElement element in XDocument.Parse(text).Root.Elements())
                    {
                        string key = (string)element.Attribute("Key");
                        IconEntry entry = new IconEntry(key);
                        entry.SetKey(key);
                        entry.SetIconData(new MemoryStream(Convert.FromBase64String(element.Value)));
                        this.Add(entry);
                    }
                }
            }
        }

        public void SaveToFile(string file, CollectionFormat format)
        {
            using (FileStream stream = new FileStream(file, FileMode.Create))
            {
                if (format == CollectionFormat.IconV2)
                {
                    IconFile icon = new IconFile();
                    foreach (IconEntry entry in this)
                    {
                        entry.ToIconFile(icon);
                    }
                    icon.Save(stream);
                }
                else if (format == CollectionFormat.Icl || format == CollectionFormat.Exe)
                {
                    this.WriteModule(stream, format);
                }
                else
                {
                    // Bat has no container of its own: it is written in the Xml text form.
                    new XDocument(new XElement("Icons", this.Select(entry => new XElement("Icon", new XAttribute("Key", entry.GetKey()), Convert.ToBase64String(ToBytes(entry)))))).Save(stream);
                }
            }
        }

        private static byte[] ToBytes(IconEntry entry)
        {
            MemoryStream stream = new MemoryStream();
            entry.ToIconFile(null).Save(stream);
            return stream.ToArray();
        }

        /// <summary>
        /// Reads the group icons of an NE module, each rebuilt as an .ico from its directory and
        /// image resources. A group icon has a resource id or the offset of its name in the table.
        /// </summary>
        private void ReadModule(Stream stream)
        {
            FileHeader dos = new FileHeader(stream);
            stream.Seek(dos.NewHeaderOffset, SeekOrigin.Begin);
            ExtendedHeader header = new ExtendedHeader(stream);
            if (header.Magic != 0x454E)
            {
                return;
            }
            stream.Seek(dos.NewHeaderOffset + header.ResourceTableOffset, SeekOrigin.Begin);
            ArchiveIndex index = new ArchiveIndex(stream);
            // Names are counted strings in the name table, which follows the type records.
            int namesStart = 2 + index.Groups.Sum(group => 8 + 12 * group.Items.Length) + 2;
            List<EntryPayload> payloads = index.ReadEntries(stream);
            Dictionary<ushort, ResourceBlob> blobs = index.ReadBlobs(stream);
            ResourceItem[] items = index.Groups.FirstOrDefault(group => group.GetKind() == RecordKind.GroupIcon).Items;
            for (int i = 0; i < payloads.Count; i++)
            {
                bool hasId = (items[i].RawId & 0x8000) != 0;
                int nameOffset = items[i].RawId - namesStart;
                string tag = hasId ? items[i].GetId().ToString() : Encoding.GetEncoding(0x4e3).GetString(index.NameBlob, nameOffset + 1, index.NameBlob[nameOffset]);
                MemoryStream ico = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(ico);
                writer.Write((ushort)0);
                writer.Write((ushort)1);
                writer.Write(payloads[i].Count);
                int offset = 6 + 16 * payloads[i].Count;
                foreach (EntryImage image in payloads[i].Images)
                {
                    image.WriteTo(writer);
                    writer.Write(offset);
                    offset += (int)image.BytesInRes;
                }
                foreach (EntryImage image in payloads[i].Images)
                {
                    writer.Write(blobs[image.Id].Data, 0, (int)image.BytesInRes);
                }
                IconEntry entry = new IconEntry(tag);
                entry.AddTag(tag);
                entry.ResourceId = hasId ? items[i].GetId() : 0;
                entry.SetIconData(ico);
                this.Add(entry);
            }
        }

        /// <summary>
        /// Writes an NE module: MZ header, NE header, resource table (RT_ICON images with ids
        /// 1..n, RT_GROUP_ICON directories named by the icons' tags), empty name and entry tables,
        /// then the resources, each starting on a sector.
        /// </summary>
        private void WriteModule(Stream stream, CollectionFormat format)
        {
            List<EntryPayload> payloads = new List<EntryPayload>();
            Dictionary<ushort, ResourceBlob> blobs = new Dictionary<ushort, ResourceBlob>();
            MemoryStream names = new MemoryStream();
            List<int> nameOffsets = new List<int>();
            foreach (IconEntry entry in this)
            {
                // The icon's .ico is cut into its directory and one blob per image.
                BinaryReader reader = new BinaryReader(new MemoryStream(ToBytes(entry)));
                reader.BaseStream.Position = 4;
                EntryPayload payload = new EntryPayload { Type = 1, Count = reader.ReadUInt16() };
                payload.Images = new EntryImage[payload.Count];
                for (int i = 0; i < payload.Count; i++)
                {
                    reader.BaseStream.Position = 6 + 16 * i;
                    EntryImage image = EntryImage.ReadFrom(reader);
                    image.Id = (ushort)(blobs.Count + 1);
                    reader.BaseStream.Position = reader.ReadUInt32();
                    blobs.Add(image.Id, new ResourceBlob { Data = reader.ReadBytes((int)image.BytesInRes) });
                    payload.Images[i] = image;
                }
                payloads.Add(payload);
                // A resource name may not be empty: an icon without a tag is named by its place.
                string tag = string.IsNullOrEmpty(entry.GetTag()) ? payloads.Count.ToString() : entry.GetTag();
                byte[] name = Encoding.GetEncoding(0x4e3).GetBytes(tag);
                nameOffsets.Add((int)names.Length);
                names.WriteByte((byte)name.Length);
                names.Write(name, 0, name.Length);
            }

            // Offsets: the NE header at 0x40, its resource table at 0x80; names follow the type
            // records, and three zero bytes after the table are the empty resident name, entry and
            // non-resident name tables.
            ArchiveIndex index = new ArchiveIndex { NameBlob = names.ToArray() };
            int namesStart = 2 + 8 * 2 + 12 * (blobs.Count + payloads.Count) + 2;
            int tableEnd = 0x80 + namesStart + index.NameBlob.Length + 1;
            int dataStart = tableEnd + 3;
            ResourceItem[] items = new ResourceItem[blobs.Count + payloads.Count];
            long total = dataStart + blobs.Values.Sum(blob => (long)blob.Data.Length) + payloads.Sum(payload => 6L + 14 * payload.Count);
            int shift = 4;
            while ((total + ((long)items.Length << shift)) >> shift > 0xFFFF)
            {
                shift++;
            }
            int position = (dataStart + (1 << shift) - 1) >> shift;
            for (int i = 0; i < items.Length; i++)
            {
                bool isImage = i < blobs.Count;
                int size = isImage ? blobs[(ushort)(i + 1)].Data.Length : 6 + 14 * payloads[i - blobs.Count].Count;
                items[i] = new ResourceItem
                {
                    Position = (ushort)position,
                    Size = (ushort)((size + (1 << shift) - 1) >> shift),
                    KindCode = (ushort)(isImage ? ItemKind.Moveable | ItemKind.Discardable : ItemKind.Moveable | ItemKind.Pure | ItemKind.Discardable),
                    RawId = (ushort)(isImage ? 0x8000 | (i + 1) : namesStart + nameOffsets[i - blobs.Count])
                };
                position += items[i].Size;
            }
            index.SectorShift = (ushort)shift;
            index.Groups = new ResourceGroup[]
            {
                new ResourceGroup { TypeCode = (ushort)(0x8000 | (int)RecordKind.Icon), ItemCount = (ushort)blobs.Count, Items = items.Take(blobs.Count).ToArray() },
                new ResourceGroup { TypeCode = (ushort)(0x8000 | (int)RecordKind.GroupIcon), ItemCount = (ushort)payloads.Count, Items = items.Skip(blobs.Count).ToArray() }
            };

            // MZ header, then the NE header at its offset.
            FileHeader dos = new FileHeader { Magic = 0x5A4D, HeaderParagraphs = 4, RelocationTableOffset = 0x40, NewHeaderOffset = 0x40 };
            int tables = tableEnd - 0x40;
            ExtendedHeader header = new ExtendedHeader
            {
                Magic = 0x454E, // "NE"
                LinkerVersion = 5,
                EntryTableOffset = (ushort)(tables + 1),
                EntryTableSize = 1,
                Flags = (ushort)(format == CollectionFormat.Icl ? 0x8000 : 0), // a library module
                NonResidentNameTableSize = 1,
                SegmentTableOffset = 0x40, // no segments
                ResourceTableOffset = 0x40,
                ResidentNameTableOffset = (ushort)tables, // resident names, then module and imported names
                ModuleReferenceTableOffset = (ushort)(tables + 1),
                ImportedNameTableOffset = (ushort)(tables + 1),
                NonResidentNameTableOffset = (uint)(tableEnd + 2), // a file offset
                AlignmentShift = (ushort)shift,
                TargetOs = 2, // Windows
                ExpectedWindowsVersion = 0x030A
            };
            dos.WriteTo(stream);
            header.WriteTo(stream);
            index.WriteTo(stream);
            stream.Write(new byte[3], 0, 3);
            index.WriteEntries(stream, payloads);
            index.WriteBlobs(stream, blobs);
            stream.SetLength((long)position << shift);
        }
    }
}
