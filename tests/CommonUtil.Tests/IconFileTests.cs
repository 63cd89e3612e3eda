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
            Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(20, 5).ToArgb());
            Assert.Equal(0, image.GetPixel(3, 5).A);
        }
    }
}
