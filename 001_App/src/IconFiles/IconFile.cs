/*
 * Reads, edits and writes Windows icon (.ico) files. The layout handled is a 6-byte header
 * (reserved, type, count), then one 16-byte directory entry per image, then each image's data
 * block. The constructors pull the whole source into a byte array, and Load turns every directory
 * entry into an IconEntry that copies its own data block out of that array. AddImage and
 * RemoveImage keep the data offsets consistent by laying the blocks out back to back after the
 * directory, and Save writes header, directory and blocks in list order. GetImage hands PNG blocks
 * to GDI+ and decodes the rest with DibDecoder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace IconFiles
{
	public class IconFile
	{
		/// <summary>
		/// Writes a System.Drawing Icon through Icon.Save; FileMode.Create makes a new file or
		/// truncates an existing one, so an earlier file at the path is replaced.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SaveIconToFile(Icon icon, string path)
		{
			using (FileStream fileStream = new FileStream(path, FileMode.Create))
			{
				icon.Save(fileStream);
				fileStream.Close();
			}
		}

		/// <summary>
		/// Starts an empty icon: type 1 and no entries, so GetImageCount is 0 until AddImage is
		/// called.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IconFile()
		{
			this.iconType = 1;
			this.imageCount = 1;
			this.entries = new List<IconFile.IconEntry>();
		}

		/// <summary>
		/// Reads the whole file into memory before parsing, because Load needs random access to
		/// data blocks at any offset the directory names.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IconFile(string path)
		{
			this.iconType = 1;
			this.imageCount = 1;
			this.entries = new List<IconFile.IconEntry>();
			FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
			byte[] content = new byte[fileStream.Length];
			fileStream.Read(content, 0, content.Length);
			fileStream.Close();
			this.Load(content);
		}

		/// <summary>
		/// Copies the stream from its current position to its end into a buffer, then parses it
		/// exactly like the path constructor.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IconFile(Stream stream)
		{
			this.iconType = 1;
			this.imageCount = 1;
			this.entries = new List<IconFile.IconEntry>();
			MemoryStream memoryStream = new MemoryStream();
			stream.CopyTo(memoryStream);
			this.Load(memoryStream.ToArray());
		}

		/// <summary>
		/// Parses the header and then the directory; each IconEntry constructor consumes 16 bytes
		/// and moves offset forward, so the loop walks the directory in order.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void Load(byte[] content)
		{
			this.reserved = BitConverter.ToUInt16(content, 0);
			this.iconType = BitConverter.ToUInt16(content, 2);
			this.imageCount = BitConverter.ToUInt16(content, 4);
			// A header that is not type 1 with reserved 0 leaves entries empty, so the object then
			// reports zero images even though the header fields keep what was read.
			if (this.iconType != 1 || this.reserved != 0)
			{
				return;
			}
			// The directory starts right after the three 2-byte header fields, at byte 6; a count
			// of 0 adds no entries.
			int offset = 6;
			for (ushort index = 0; index != this.imageCount; index += 1)
			{
				this.entries.Add(new IconFile.IconEntry(content, ref offset));
			}
		}

		/// <summary>
		/// Returns before opening the file when there are no images, so an existing file at the
		/// path is left untouched in that case.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Save(string path)
		{
			if (this.GetImageCount() == 0)
			{
				return;
			}
			using (FileStream fileStream = new FileStream(path, FileMode.Create))
			{
				this.Save(fileStream);
			}
		}

		/// <summary>
		/// Fields go out through BitConverter in host byte order, the same order Load reads them
		/// with; the written count comes from the entry list, not the imageCount field.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Save(Stream fileStream)
		{
			byte[] bytes = BitConverter.GetBytes(this.reserved);
			fileStream.Write(bytes, 0, bytes.Length);
			bytes = BitConverter.GetBytes(this.iconType);
			fileStream.Write(bytes, 0, bytes.Length);
			bytes = BitConverter.GetBytes((ushort)this.GetImageCount());
			fileStream.Write(bytes, 0, bytes.Length);
			// Each directory entry takes 16 bytes: four single bytes, two 2-byte values and two
			// 4-byte values, matching what the IconEntry constructor reads.
			for (int i = 0; i != this.GetImageCount(); i++)
			{
				fileStream.WriteByte(this.entries[i].Width);
				fileStream.WriteByte(this.entries[i].Height);
				fileStream.WriteByte(this.entries[i].GetColorCount());
				fileStream.WriteByte(this.entries[i].GetReserved());
				bytes = BitConverter.GetBytes(this.entries[i].GetPlanes());
				fileStream.Write(bytes, 0, bytes.Length);
				bytes = BitConverter.GetBytes(this.entries[i].GetBitCount());
				fileStream.Write(bytes, 0, bytes.Length);
				bytes = BitConverter.GetBytes(this.entries[i].GetDataSize());
				fileStream.Write(bytes, 0, bytes.Length);
				bytes = BitConverter.GetBytes(this.entries[i].GetDataOffset());
				fileStream.Write(bytes, 0, bytes.Length);
			}
			// Data blocks are written back to back in list order, the layout that AddImage and
			// RemoveImage assume when they compute offsets.
			for (int j = 0; j != this.GetImageCount(); j++)
			{
				fileStream.Write(this.entries[j].GetData(), 0, this.entries[j].GetData().Length);
			}
		}

		/// <summary>
		/// Returns the image at index; a block that starts with the PNG signature is decoded by
		/// GDI+, anything else goes through DibDecoder, whose bitmap stays null when the header or
		/// bit depth is not one it handles.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Bitmap GetImage(int index)
		{
			byte[] data = this.entries[index].GetData();
			if (data.Length > 4 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
			{
				return new Bitmap(new MemoryStream(data));
			}
			// The DIB in an icon has no 14-byte BMP file header, so decoding starts at the info
			// header at offset 0.
			int offset = 0;
			IconFile.DibDecoder decoder = new IconFile.DibDecoder(data, ref offset);
			return decoder.GetBitmap();
		}

		/// <summary>
		/// Copies the area of image into a new entry stored as a DIB with an appended transparency
		/// mask, then recomputes every entry's offset.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void AddImage(Image image, Rectangle area, bool option = true)
		{
			// The area is drawn at 1:1 scale into a bitmap of the same size, so the entry's pixel
			// size equals the area's size.
			Bitmap bitmap = new Bitmap(area.Width, area.Height);
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.DrawImage(image, new Rectangle(0, 0, bitmap.Width, bitmap.Height), area, GraphicsUnit.Pixel);
			graphics.Dispose();
			MemoryStream memoryStream = new MemoryStream();
			bitmap.Save(memoryStream, ImageFormat.Bmp);
			bitmap.Dispose();
			IconFile.IconEntry entry = new IconFile.IconEntry();
			// Skips the 14-byte BMP file header so the stored data starts at the info header, as
			// icon entries expect.
			memoryStream.Position = 14L;
			// Adds room for the 1-bit mask after the pixel data: each mask row is padded to 4
			// bytes, so a 16x16 area needs (16 + 31) / 32 * 4 = 4 bytes per row, 64 bytes in all.
			// Read fills only the pixel part, so the mask stays all zero bits.
			entry.SetData(new byte[memoryStream.Length - 14L + (area.Width + 31) / 32 * 4 * area.Height]);
			memoryStream.Read(entry.GetData(), 0, entry.GetData().Length);
			// The byte casts keep only the low 8 bits, so a width or height of 256 is stored as 0.
			entry.Width = (byte)area.Width;
			entry.Height = (byte)area.Height;
			// Bytes 8 to 11 of the info header hold its height; icon DIBs count pixel rows and
			// mask rows together, so a 16-pixel-high area is written as 32.
			byte[] bytes = BitConverter.GetBytes((uint)(area.Height * 2));
			entry.GetData()[8] = bytes[0];
			entry.GetData()[9] = bytes[1];
			entry.GetData()[10] = bytes[2];
			entry.GetData()[11] = bytes[3];
			// The size recorded for the directory includes the appended mask bytes.
			entry.SetDataSize((uint)entry.GetData().Length);
			this.entries.Add(entry);
			// Blocks follow the header and directory: with two entries the first starts at 6 + 2 *
			// 16 = 38 and the second at 38 plus the first block's size.
			uint offset = (uint)(6 + this.entries.Count * 16);
			for (int i = 0; i != this.entries.Count; i++)
			{
				this.entries[i].SetDataOffset(offset);
				offset += this.entries[i].GetDataSize();
			}
		}

		/// <summary>
		/// Removes the entry at index (out of range throws from the list) and lays out the
		/// remaining blocks again with the same offset rule as AddImage.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void RemoveImage(int index)
		{
			this.entries.RemoveAt(index);
			uint offset = (uint)(6 + this.entries.Count * 16);
			for (int i = 0; i != this.entries.Count; i++)
			{
				this.entries[i].SetDataOffset(offset);
				offset += this.entries[i].GetDataSize();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int GetImageCount()
		{
			return this.entries.Count;
		}

		/// <summary>
		/// Header fields read by Load; Save writes reserved and iconType back unchanged.
		/// </summary>
		private ushort reserved;

		private ushort iconType;

		/// <summary>
		/// Count read from the header; GetImageCount and Save use the entry list's size instead.
		/// </summary>
		private ushort imageCount;

		private IList<IconFile.IconEntry> entries;

		/// <summary>
		/// One directory entry together with a private copy of its image data block.
		/// </summary>
		private class IconEntry
		{
			/// <summary>
			/// Defaults to a 16x16, one-plane, 32-bit entry with no data until SetData is called.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public IconEntry()
			{
				this.width = 16;
				this.height = 16;
				this.planes = 1;
				this.bitCount = 32;
			}

			/// <summary>
			/// Reads one 16-byte directory record at offset, leaving offset on the next record,
			/// then copies the data block that the record points to.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public IconEntry(byte[] content, ref int offset)
			{
				this.width = 16;
				this.height = 16;
				this.planes = 1;
				this.bitCount = 32;
				// The reads overwrite the defaults set above, so the defaults only matter for the
				// other constructor.
				this.width = content[offset++];
				this.height = content[offset++];
				this.colorCount = content[offset++];
				this.reserved = content[offset++];
				this.planes = BitConverter.ToUInt16(content, offset);
				offset += 2;
				this.bitCount = BitConverter.ToUInt16(content, offset);
				offset += 2;
				this.dataSize = BitConverter.ToUInt32(content, offset);
				offset += 4;
				this.dataOffset = BitConverter.ToUInt32(content, offset);
				offset += 4;
				// The block is sliced out of the whole-file array by its recorded offset and size;
				// a range past the end of the array makes the MemoryStream constructor throw.
				MemoryStream memoryStream = new MemoryStream(content, (int)this.dataOffset, (int)this.dataSize);
				this.data = new byte[(int)this.dataSize];
				memoryStream.Read(this.data, 0, this.data.Length);
			}

			public byte Width
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get
				{
					return this.width;
				}
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				set
				{
					this.width = value;
				}
			}

			public byte Height
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get
				{
					return this.height;
				}
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				set
				{
					this.height = value;
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public byte GetColorCount()
			{
				return this.colorCount;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetColorCount(byte value)
			{
				this.colorCount = value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public byte GetReserved()
			{
				return this.reserved;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetReserved(byte value)
			{
				this.reserved = value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public ushort GetPlanes()
			{
				return this.planes;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetPlanes(ushort value)
			{
				this.planes = value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public ushort GetBitCount()
			{
				return this.bitCount;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetBitCount(ushort value)
			{
				this.bitCount = value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public uint GetDataSize()
			{
				return this.dataSize;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetDataSize(uint value)
			{
				this.dataSize = value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public uint GetDataOffset()
			{
				return this.dataOffset;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetDataOffset(uint value)
			{
				this.dataOffset = value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public byte[] GetData()
			{
				return this.data;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetData(byte[] value)
			{
				this.data = value;
			}

			private byte width;

			private byte height;

			private byte colorCount;

			private byte reserved;

			private ushort planes;

			private ushort bitCount;

			/// <summary>
			/// Size and offset of the data block as written in the directory; AddImage and
			/// RemoveImage keep the offset in step with the layout Save produces.
			/// </summary>
			private uint dataSize;

			private uint dataOffset;

			private byte[] data;
		}

		/// <summary>
		/// Decodes an icon DIB (40-byte info header, optional palette, pixel rows, then a 1-bit
		/// mask) into a Bitmap inside its constructor; the getters only expose what was read.
		/// </summary>
		private class DibDecoder
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public uint GetHeaderSize()
			{
				return this.headerSize;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetHeaderSize(uint value)
			{
				this.headerSize = value;
			}

			public uint Width
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get
				{
					return this.width;
				}
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				set
				{
					this.width = value;
				}
			}

			public uint Height
			{
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				get
				{
					return this.height;
				}
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				set
				{
					this.height = value;
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public ushort GetPlanes()
			{
				return this.planes;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetPlanes(ushort value)
			{
				this.planes = value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public ushort GetBitCount()
			{
				return this.bitCount;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetBitCount(ushort value)
			{
				this.bitCount = value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public uint GetCompression()
			{
				return this.compression;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetCompression(uint value)
			{
				this.compression = value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public uint GetImageSize()
			{
				return this.imageSize;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetImageSize(uint value)
			{
				this.imageSize = value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public uint GetXPelsPerMeter()
			{
				return this.xPelsPerMeter;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetXPelsPerMeter(uint value)
			{
				this.xPelsPerMeter = value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public uint GetYPelsPerMeter()
			{
				return this.yPelsPerMeter;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetYPelsPerMeter(uint value)
			{
				this.yPelsPerMeter = value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public uint GetColorsUsed()
			{
				return this.colorsUsed;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetColorsUsed(uint value)
			{
				this.colorsUsed = value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public uint GetColorsImportant()
			{
				return this.colorsImportant;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetColorsImportant(uint value)
			{
				this.colorsImportant = value;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public Bitmap GetBitmap()
			{
				return this.bitmap;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void SetBitmap(Bitmap value)
			{
				this.bitmap = value;
			}

			/// <summary>
			/// Decoding runs entirely in the constructor, and bitmap stays null whenever decoding
			/// stops early.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public DibDecoder(byte[] content, ref int offset)
			{
				this.headerSize = 40u;
				this.planes = 1;
				this.Palette = new List<Color>();
				this.headerSize = BitConverter.ToUInt32(content, offset);
				// Only the 40-byte info header layout is parsed; any other size stops here with
				// offset still pointing at the header.
				if (this.headerSize != 40u)
				{
					return;
				}
				offset += 4;
				this.width = BitConverter.ToUInt32(content, offset);
				offset += 4;
				this.height = BitConverter.ToUInt32(content, offset);
				offset += 4;
				this.planes = BitConverter.ToUInt16(content, offset);
				offset += 2;
				this.bitCount = BitConverter.ToUInt16(content, offset);
				offset += 2;
				this.compression = BitConverter.ToUInt32(content, offset);
				offset += 4;
				this.imageSize = BitConverter.ToUInt32(content, offset);
				offset += 4;
				this.xPelsPerMeter = BitConverter.ToUInt32(content, offset);
				offset += 4;
				this.yPelsPerMeter = BitConverter.ToUInt32(content, offset);
				offset += 4;
				this.colorsUsed = BitConverter.ToUInt32(content, offset);
				offset += 4;
				this.colorsImportant = BitConverter.ToUInt32(content, offset);
				offset += 4;
				// The palette length depends on bitCount alone; colorsUsed is read but not
				// consulted. Unsupported bit depths stop decoding before any pixels are read.
				int paletteSize = this.GetPaletteSize();
				if (paletteSize == -1)
				{
					return;
				}
				// Palette entries are stored as blue, green, red and a fourth byte, 4 bytes each;
				// the fourth byte becomes the color's alpha.
				for (int i = 0; i != paletteSize; i++)
				{
					byte blue = content[offset];
					byte green = content[offset + 1];
					byte red = content[offset + 2];
					byte alpha = content[offset + 3];
					this.Palette.Add(Color.FromArgb(alpha, red, green, blue));
					offset += 4;
				}
				// Height counts pixel rows and mask rows together, so the visible height is half
				// of it.
				long rows = this.height / 2u;
				long available = (long)content.Length - (long)offset;
				long pixelRowBytes = Math.Max(4L, (long)this.bitCount * (long)this.width / 8L);
				long maskRowBytes = Math.Max(4L, this.width / 8u);
				// Per-row need is compared against available bytes divided by rows so the product
				// cannot overflow. For example, a 16-wide 32-bit image with height 32 needs 16
				// rows of max(4, 64) + max(4, 2) = 68 bytes, 1088 bytes in all.
				if (this.width > (uint)int.MaxValue || (rows != 0L && pixelRowBytes + maskRowBytes > available / rows))
				{
					throw new InvalidDataException("Image dimensions exceed the available image data.");
				}
				// Rows are padded to a multiple of 4 bytes: 24-bit pixels at width 10 use 240
				// bits, and (240 + 31) / 32 * 4 = 32 bytes rather than 30.
				int rowLength = ((int)this.bitCount * (int)this.width + 31) / 32 * 4;
				if ((double)rowLength < (double)((ulong)((int)this.bitCount * (int)this.width / 8)))
				{
					rowLength++;
				}
				if (rowLength < 4)
				{
					rowLength = 4;
				}
				byte[] row = new byte[rowLength];
				this.bitmap = new Bitmap((int)this.width, (int)(this.height / 2u));
				// Rows are stored bottom-up, so the first row read becomes the last line of the
				// bitmap (y - 1 counts down to 0).
				for (int y = (int)(this.height / 2u); y != 0; y--)
				{
					for (int k = 0; k != rowLength; k++)
					{
						row[k] = content[offset + k];
					}
					offset += rowLength;
					this.ReadPixelRow(this.bitmap, y - 1, row);
				}
				// Mask rows hold one bit per pixel, padded to 4 bytes the same way as pixel rows;
				// width 40 gives (40 + 31) / 32 * 4 = 8 bytes.
				int maskLength = (int)((this.width + 31u) / 32u * 4u);
				if (maskLength < this.width / 8u)
				{
					maskLength++;
				}
				if (maskLength < 4)
				{
					maskLength = 4;
				}
				byte[] maskRow = new byte[maskLength];
				// The mask follows the pixel rows directly and is also bottom-up, so row y - 1 of
				// the mask lines up with the same bitmap row.
				for (int y = (int)(this.height / 2u); y != 0; y--)
				{
					for (int m = 0; m != maskLength; m++)
					{
						maskRow[m] = content[offset + m];
					}
					offset += maskLength;
					this.ApplyMaskRow(this.bitmap, y - 1, maskRow);
				}
			}

			/// <summary>
			/// Palette entry count per bit depth: 2, 16 or 256 for indexed images, 0 for 24 and 32
			/// bits, and -1 for every other depth.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private int GetPaletteSize()
			{
				switch (this.bitCount)
				{
				case 1:
					return 2;
				case 4:
					return 16;
				case 8:
					return 256;
				case 24:
					return 0;
				case 32:
					return 0;
				default:
					return -1;
				}
			}

			/// <summary>
			/// Writes one decoded row into line y; each case stops once x reaches the bitmap width,
			/// so padding bytes at the row's end are never drawn.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private void ReadPixelRow(Bitmap target, int y, byte[] row)
			{
				int x = 0;
				switch (this.bitCount)
				{
				case 1:
					for (int i = 0; i != row.Length; i++)
					{
						// BitArray index 0 is the lowest bit of the byte, so index 7 is the
						// leftmost pixel and index 0 the rightmost.
						BitArray bitArray = new BitArray(new byte[]
						{
							row[i]
						});
						if (x >= target.Width)
						{
							return;
						}
						target.SetPixel(x, y, this.Palette[this.BitToIndex(bitArray[7])]);
						x++;
						if (x >= target.Width)
						{
							return;
						}
						target.SetPixel(x, y, this.Palette[this.BitToIndex(bitArray[6])]);
						x++;
						if (x >= target.Width)
						{
							return;
						}
						target.SetPixel(x, y, this.Palette[this.BitToIndex(bitArray[5])]);
						x++;
						if (x >= target.Width)
						{
							return;
						}
						target.SetPixel(x, y, this.Palette[this.BitToIndex(bitArray[4])]);
						x++;
						if (x >= target.Width)
						{
							return;
						}
						target.SetPixel(x, y, this.Palette[this.BitToIndex(bitArray[3])]);
						x++;
						if (x >= target.Width)
						{
							return;
						}
						target.SetPixel(x, y, this.Palette[this.BitToIndex(bitArray[2])]);
						x++;
						if (x >= target.Width)
						{
							return;
						}
						target.SetPixel(x, y, this.Palette[this.BitToIndex(bitArray[1])]);
						x++;
						if (x >= target.Width)
						{
							return;
						}
						target.SetPixel(x, y, this.Palette[this.BitToIndex(bitArray[0])]);
						x++;
					}
					return;
				// Two pixels per byte, high nibble first: a byte of 0x3A gives palette indices 3
				// then 10.
				case 4:
					for (int j = 0; j != row.Length; j++)
					{
						int high = row[j] >> 4;
						int low = row[j] - (high << 4);
						if (x >= target.Width)
						{
							return;
						}
						target.SetPixel(x, y, this.Palette[high]);
						x++;
						if (x >= target.Width)
						{
							return;
						}
						target.SetPixel(x, y, this.Palette[low]);
						x++;
					}
					return;
				case 8:
					for (int m = 0; m != row.Length; m++)
					{
						if (x >= target.Width)
						{
							return;
						}
						target.SetPixel(x, y, this.Palette[row[m]]);
						x++;
					}
					return;
				// Pixels are stored as blue, green, red; alpha is set to 0 here and raised to 255
				// later by ApplyMaskRow wherever the mask bit is clear.
				case 24:
					for (int l = 0; l != row.Length / 3; l++)
					{
						if (l >= target.Width)
						{
							return;
						}
						// x is the byte position in the row, 3 per pixel, while l is the pixel
						// column.
						target.SetPixel(l, y, Color.FromArgb(0, row[x + 2], row[x + 1], row[x]));
						x += 3;
					}
					return;
				// Pixels are stored as blue, green, red, alpha, and the alpha byte is used as
				// read; the mask pass leaves 32-bit images unchanged.
				case 32:
					for (int k = 0; k != row.Length / 4; k++)
					{
						if (k >= target.Width)
						{
							return;
						}
						target.SetPixel(k, y, Color.FromArgb(row[x + 3], row[x + 2], row[x + 1], row[x]));
						x += 4;
					}
					return;
				}
			}

			/// <summary>
			/// Makes a pixel fully opaque where its mask bit is 0 and keeps the alpha from the
			/// pixel pass where it is 1; only runs with effect for bit depths other than 32.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private void ApplyMaskRow(Bitmap target, int y, byte[] mask)
			{
				BitArray bitArray = new BitArray(mask);
				int x = 0;
				for (int i = 0; i != bitArray.Count; i++)
				{
					if (x >= target.Width)
					{
						break;
					}
					Color pixel = target.GetPixel(x, y);
					// The index flips the bit order within each byte so pixels are taken most
					// significant bit first: pixel 0 reads bit 7, pixel 1 reads bit 6, and pixel 8
					// reads bit 15.
					if (this.bitCount != 32 && !bitArray[i - i % 8 + 7 - i % 8])
					{
						target.SetPixel(x, y, Color.FromArgb(255, pixel.R, pixel.G, pixel.B));
					}
					x++;
				}
			}

			/// <summary>
			/// Turns a 1-bit pixel into palette index 0 or 1.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private int BitToIndex(bool bit)
			{
				if (bit)
				{
					return 1;
				}
				return 0;
			}

			private uint headerSize;

			private uint width;

			private uint height;

			private ushort planes;

			private ushort bitCount;

			private uint compression;

			private uint imageSize;

			private uint xPelsPerMeter;

			private uint yPelsPerMeter;

			private uint colorsUsed;

			private uint colorsImportant;

			/// <summary>
			/// Filled in file order by the constructor, so a pixel's index selects the matching
			/// color.
			/// </summary>
			public IList<Color> Palette;

			private Bitmap bitmap;
		}
	}
}
