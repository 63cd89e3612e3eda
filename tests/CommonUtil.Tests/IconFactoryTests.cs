using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using IconExtraction;
using IconFiles;
using IconKit;
using OverlayKinds;
using Xunit;
using static CommonUtil.Tests.IconFileTests;

namespace CommonUtil.Tests
{
    public class IconFactoryTests
    {
        // Each image: the source (left half clear, right half green) at half size in the lower-left quarter, the rest clear
        // (points kept off the edges the scaling blurs).
        static void AssertOverlay(IEnumerable<Bitmap> images, params int[] sizes)
        {
            Assert.Equal(sizes, images.Select(image => image.Width));
            foreach (Bitmap image in images)
            {
                int s = image.Width;
                // For s = 32 this is (12, 24), inside the right half of the shrunk source, which
                // spans x 0–16 and y 16–32.
                Assert.Equal(Color.Green.ToArgb(), image.GetPixel(3 * s / 8, 3 * s / 4).ToArgb());
                // For s = 32 these are (4, 28), the source's clear half, then (24, 24), (24, 8)
                // and (8, 8), the three empty quarters.
                foreach (var p in new[] { new Point(s / 8, 7 * s / 8), new Point(3 * s / 4, 3 * s / 4), new Point(3 * s / 4, s / 4), new Point(s / 4, s / 4) })
                    Assert.Equal(0, image.GetPixel(p.X, p.Y).A);
            }
        }

        static IEnumerable<Bitmap> Images(Icon icon)
        {
            var stream = new MemoryStream();
            icon.Save(stream);
            // The stream is rewound so IconFile reads from the start.
            stream.Position = 0;
            var file = new IconFile(stream);
            return Enumerable.Range(0, file.GetImageCount()).Select(file.GetImage).ToList();
        }

        [Fact]
        public void OverlayIconsHoldTheSourceHalfSizeInTheLowerLeft()
        {
            string dir = NewFolder();
            string ico = IconLibraryTests.WriteIco(dir, "src", 16, 24, 32, 48, 256);
            string png = Path.Combine(dir, "src.png"), small = Path.Combine(dir, "small.png");
            Sample(64, Color.Green).Save(png);
            Sample(16, Color.Green).Save(small);

            // Of the source sizes 16, 24, 32, 48 and 256, the 24 is dropped and the rest come
            // largest first.
            AssertOverlay(IconFactory.BuildIconFile(ico, OverlayIconKind.Warning).Select(i => i.GetImage()), 256, 48, 32, 16);
            AssertOverlay(IconFactory.BuildIconFile(IconLibraryTests.WritePngIco(dir, "vista"), OverlayIconKind.Warning).Select(i => i.GetImage()), 256, 16);
            AssertOverlay(Images(IconFactory.FileToIcon(ico, OverlayIconKind.Warning)), 256, 48, 32, 16);
            // Image sources come out smallest first, the reverse of icon sources.
            AssertOverlay(IconFactory.BuildIconFileFromImage(png, OverlayIconKind.Ok).Select(i => i.GetImage()), 16, 32, 48, 256);
            AssertOverlay(Images(IconFactory.ImageFileToIcon(png, OverlayIconKind.Ok)), 16, 32, 48, 256);
            // Each source keeps its own size here, 16 and 64.
            AssertOverlay(Images(IconFactory.ImagesToIcon(new List<string> { png, small }, 1)), 16, 64);
            // A missing file gives an empty list, not an exception.
            Assert.Empty(IconFactory.BuildIconFile(Path.Combine(dir, "none.ico"), OverlayIconKind.Ok));
        }

        [Fact]
        public void PngsAreSavedAsOneIconInACreatedFolder()
        {
            string dir = NewFolder();
            Sample(16, Color.Green).Save(Path.Combine(dir, "a.png"));
            Sample(32, Color.Green).Save(Path.Combine(dir, "b.png"));
            Sample(48, Color.Green).Save(Path.Combine(dir, "c.bmp"));
            string target = Path.Combine(dir, "new", "sub", "set.ico");

            // The missing png is skipped and the bmp is accepted, leaving sizes 16 and 48.
            IconFactory.SaveImagesAsIcon(new[] { Path.Combine(dir, "a.png"), Path.Combine(dir, "none.png"), Path.Combine(dir, "c.bmp") }, target);
            Assert.Equal(new[] { 16, 48 }, IconExtractor.GroupByWidth(IconExtractor.LoadFromFile(target, 0)).Keys.OrderBy(k => k));

            IconFactory.BuildIconFromDirectory(dir, target);
            // Only the pngs are taken, and the earlier 48 is gone, so the target is replaced
            // rather than merged.
            Assert.Equal(new[] { 16, 32 }, IconExtractor.GroupByWidth(IconExtractor.LoadFromFile(target, 0)).Keys.OrderBy(k => k));
        }
    }
}
