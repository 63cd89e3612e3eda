using System;
using System.Drawing;
using System.IO;
using IconFiles;
using Xunit;

namespace CommonUtil.Tests
{
    public class IconFileTests
    {
        internal static Bitmap Sample(int size, Color color)
        {
            var bitmap = new Bitmap(size, size);
            for (int y = 0; y < size; y++)
                for (int x = 0; x < size; x++)
                    bitmap.SetPixel(x, y, x < size / 2 ? Color.Transparent : color);
            return bitmap;
        }

        internal static string NewFolder()
        {
            // A GUID-named folder keeps tests from sharing files.
            string dir = Path.Combine(Path.GetTempPath(), "cu-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void SavedIconOpensWithItsImages()
        {
            string path = Path.Combine(NewFolder(), "a.ico");
            var file = new IconFile();
            file.AddImage(Sample(16, Color.Red), new Rectangle(0, 0, 16, 16));
            file.AddImage(Sample(32, Color.Blue), new Rectangle(0, 0, 32, 32));
            file.Save(path);

            var again = new IconFile(path);
            Assert.Equal(2, again.GetImageCount());
            Bitmap image = again.GetImage(1);
            Assert.Equal(32, image.Width);
            // At 32 pixels, (20, 5) falls in the blue half and (3, 5) in the clear half.
            Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(20, 5).ToArgb());
            Assert.Equal(0, image.GetPixel(3, 5).A);
        }

        [Fact]
        public void ImagesOfEachSizeSurviveRemoveSaveAndOpen()
        {
            string path = Path.Combine(NewFolder(), "b.ico");
            var file = new IconFile();
            foreach (int size in new[] { 16, 24, 32, 48, 256 })
                file.AddImage(Sample(size, Color.Red), new Rectangle(0, 0, size, size));
            // This removes the 24-pixel image, leaving 16, 32, 48 and 256 in order.
            file.RemoveImage(1);
            file.Save(path);

            var again = new IconFile(path);
            Assert.Equal(4, again.GetImageCount());
            for (int i = 0; i < 4; i++)
            {
                Bitmap image = again.GetImage(i);
                int size = new[] { 16, 32, 48, 256 }[i];
                Assert.Equal(size, image.Width);
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(size - 1, size - 1).ToArgb());
                // size / 2 - 1 is the last clear column.
                Assert.Equal(0, image.GetPixel(size / 2 - 1, 0).A);
            }
        }

        // A 24-bit image from another tool: rows padded to 4 bytes, transparency from the AND mask.
        [Fact]
        public void PaddedRowsAndMaskOfA24BitImageDecode()
        {
            // Each row is 17 × 3 = 51 bytes padded to 52, and each 17-bit mask row is padded to 4
            // bytes.
            const int size = 17, row = (size * 3 + 3) / 4 * 4, mask = 4;
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            // The file header words are reserved 0, type 1 and image count 1.
            foreach (ushort word in new ushort[] { 0, 1, 1 })
                w.Write(word);
            // The directory entry holds width, height, colour count 0, reserved 0, planes 1 and
            // bit count 24.
            w.Write(new byte[] { size, size, 0, 0, 1, 0, 24, 0 });
            // The image takes 40 + 17 × (52 + 4) = 992 bytes, starting at 22, just past the 6-byte
            // header and the 16-byte entry.
            w.Write(40 + size * (row + mask));
            w.Write(22);
            // The height is doubled, 34, to cover both the colour rows and the mask. The 24 zero
            // bytes fill the 40-byte header.
            w.Write(40); w.Write(size); w.Write(size * 2); w.Write((ushort)1); w.Write((ushort)24); w.Write(new byte[24]);
            for (int y = 0; y < size; y++)
                for (int x = 0; x < row; x++)
                    w.Write((byte)(x < size * 3 && x % 3 == 0 ? 255 : 0));
            for (int y = 0; y < size; y++)
                w.Write(new byte[] { 0xFF, 0x80, 0, 0 }); // pixels 0..8 masked out
            stream.Position = 0;

            Bitmap image = new IconFile(stream).GetImage(0);
            for (int y = 0; y < size; y++)
                for (int x = 0; x < size; x++)
                {
                    Color pixel = image.GetPixel(x, y);
                    // Masked pixels must have alpha 0, and the rest must be opaque blue.
                    Assert.Equal(x < 9 ? 0 : Color.Blue.ToArgb(), x < 9 ? pixel.A : pixel.ToArgb());
                }
        }
    }
}
