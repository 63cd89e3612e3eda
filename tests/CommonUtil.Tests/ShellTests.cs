/*
 * Tests the shell icon provider and the item icon loader against real folders, desktop.ini and the
 * registry's classes root. Folder, file and drive icons come back together with their icon
 * indexes, and a missing item keeps its kind's fallback index. Drive letters must be Latin letters
 * in either case. Icons and type names for extensions come from registry keys. An item's bitmap
 * comes from a local copy, its icon path or its colour, in that order.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using AppStorage;
using Icons2;
using IconSources;
using KeyTypes;
using Microsoft.Win32;
using ShellIcons;
using Xunit;
using static Strings2.StringTable;

namespace CommonUtil.Tests
{
    public class ShellTests
    {
        /// <summary>
        /// One pixel is sampled, three quarters across and halfway down: (24, 16) on a 32-pixel
        /// icon and (12, 8) on a 16-pixel one.
        /// </summary>
        static Color At(Icon icon) => icon.ToBitmap().GetPixel(icon.Width * 3 / 4, icon.Height / 2);

        [Fact]
        public void ShellGivesIconsWithTheirIndexes()
        {
            string dir = IconFileTests.NewFolder(), ico = DriveTests.RedIcon(Path.Combine(dir, "a.ico"));
            // desktop.ini points the folder at a.ico with index 5, and that 5 comes back as the
            // folder's index together with the red 32-pixel icon.
            File.WriteAllText(Path.Combine(dir, "desktop.ini"), "[.ShellClassInfo]\r\nIconResource=a.ico,5\r\n");
            long index;
            Icon folder = ShellIconProvider.GetDirectoryIconWithIndex(dir, false, out index);
            Assert.Equal((32, 5L, Color.Red.ToArgb()), (folder.Width, index, At(folder).ToArgb()));
            // The flag picks the size: false gave 32 pixels above and true gives 16 here.
            Assert.Equal(16, ShellIconProvider.GetDirectoryIcon(dir, true).Width);
            Icon file = ShellIconProvider.GetFileIconWithIndex(ico, true, out index);
            Assert.Equal((16, 0L, Color.Red.ToArgb()), (file.Width, index, At(file).ToArgb()));
            Icon other = ShellIconProvider.GetFileIcon(Path.Combine(dir, "none.txt"));   // blank
            // Blank means fully transparent at the sampled pixel, so its alpha is 0.
            Assert.Equal((32, 0), (other.Width, At(other).A));
            Icon drive = ShellIconProvider.GetDriveIconWithIndex('c', true, out index);
            Assert.Equal((16, 0L), (drive.Width, index));
            // The system icon library is a hidden-string path under Mono's empty system folder: no icon, as on Windows without it.
            Assert.Throws<ArgumentException>(() => ShellIconProvider.GetShellIcon(3));
            Assert.NotNull(ShellIconProvider.GetAssociatedIcon(ico));
            Assert.Equal("TXT File", ShellIconProvider.GetDisplayName(Path.Combine(dir, "none.txt")));
            // Mono has no system directory, so the shell finds no folder there.
            Assert.Null(ShellIconProvider.GetSystemDirectoryIconWithIndex(false, out index));
            // Even though no icon is found, the index that comes out is the provider's
            // DirectoryIconIndex.
            Assert.Equal(ShellIconProvider.DirectoryIconIndex, index);
        }

        [Theory]
        [InlineData("file", null, -2)]
        [InlineData("exe", "none", -16)]
        [InlineData("folder", "", -4)]
        [InlineData("drive", "1", -8)]
        public void NoIconKeepsTheIndexOfItsKind(string kind, string path, long expected)
        {
            long index;
            Icon icon = kind == "folder" ? ShellIconProvider.GetDirectoryIconWithIndex(path, false, out index)
                : kind == "drive" ? ShellIconProvider.GetDriveIconWithIndex(path[0], false, out index)
                : ShellIconProvider.GetFileIconWithIndex(kind == "exe" ? path + GetString(11430) : path, false, out index);
            Assert.Null(icon);
            Assert.Equal(expected, index);
        }

        [Theory]
        [InlineData('c', "C")]
        [InlineData('Z', "Z")]
        [InlineData('@', null)]
        [InlineData('[', null)]
        [InlineData('`', null)]
        [InlineData('{', null)]
        public void DriveLetterMustBeALatinLetter(char letter, string root)
        {
            if (root != null)
                Assert.Equal(root + GetString(7888), ShellIconProvider.FormatDriveLetter(letter));
            else
                Assert.Equal(GetString(11442), Assert.Throws<Exception>(() => ShellIconProvider.FormatDriveLetter(letter)).Message);
            // GetDriveLetterIcon does not throw for a bad letter; it returns null, while each
            // valid letter gives an icon.
            Assert.Equal(root != null, ShellIconProvider.GetDriveLetterIcon(letter, false) != null);
        }

        [Fact]
        public void ExtensionIconAndTypeNameComeFromTheRegistry()
        {
            string ico = DriveTests.RedIcon(Path.Combine(IconFileTests.NewFolder(), "a.ico")), value = GetString(2769);
            try
            {
                // Builds a temporary file class. .t5a names the class t5afile, whose key holds the
                // type name and whose icon subkey holds the location "path,0". .t5c names a class
                // that has no key at all.
                using (var key = Registry.ClassesRoot.CreateSubKey(".t5a")) key.SetValue(value, "t5afile");
                using (var key = Registry.ClassesRoot.CreateSubKey("t5afile")) key.SetValue(value, "T5A doc");
                using (var key = Registry.ClassesRoot.CreateSubKey("t5afile" + GetString(10572))) key.SetValue(value, ico + ",0");
                using (var key = Registry.ClassesRoot.CreateSubKey(".t5c")) key.SetValue(value, "t5cmissing");
                Icon large = ShellIconProvider.GetRegisteredIcon(".t5a"), small = ShellIconProvider.GetRegisteredIcon(".t5a", false);
                Assert.Equal((32, 16, Color.Red.ToArgb()), (large.Width, small.Width, At(large).ToArgb()));
                Assert.Equal("T5A doc", ShellIconProvider.GetFileTypeName(".t5a"));
                // x.t5b has no registration, so its type name is the upper-cased extension
                // followed by a string table suffix.
                Assert.Equal("T5B" + GetString(11530), ShellIconProvider.GetFileTypeName("x.t5b"));
                Assert.Equal(GetString(632), ShellIconProvider.GetFileTypeName(".t5c"));   // its class has no key
                // An empty extension gives no icon.
                Assert.Null(ShellIconProvider.GetRegisteredIcon(""));
            }
            finally
            {
                // Passing false to DeleteSubKeyTree skips keys that are missing, so this cleanup
                // also works when the setup stopped partway.
                foreach (string name in new[] { ".t5a", "t5afile", "t5afile" + GetString(10572), ".t5c" })
                    Registry.ClassesRoot.DeleteSubKeyTree(name, false);
            }
        }

        [Fact]
        public void ItemIconComesFromLocalCopyPathOrColour()
        {
            string dir = IconFileTests.NewFolder(), ico = DriveTests.RedIcon(Path.Combine(dir, "a.ico"));
            Bitmap base16 = IconFileTests.Sample(16, Color.Red);
            // A path wins over a colour: the pixel is red from the icon file, not blue.
            Assert.Equal(Color.Red.ToArgb(), IconProvider.LoadIcon(new IconInfo { IconPath = ico, IconColor = "#0000FF" }, base16).GetPixel(20, 5).ToArgb());
            Bitmap toned = IconProvider.LoadIcon(new IconInfo { IconColor = "#0000FF" }, base16);
            Assert.Equal((0, 255), (toned.GetPixel(2, 2).A, toned.GetPixel(12, 2).A));
            // The colour "Transparent" and a missing colour both give no bitmap.
            Assert.Null(IconProvider.LoadIcon(new IconInfo { IconColor = "Transparent" }, base16));
            Assert.Null(IconProvider.LoadIcon(new IconInfo(), base16));
            Assert.Null(IconProvider.GetLocalIcon(null));
            var item = new IconInfo { Id = "t5-" + Guid.NewGuid().ToString("N"), IconPath = ico };
            // With no local copy yet, the 32-pixel icon at IconPath is used.
            Assert.Equal(32, IconProvider.LoadIconOrDefault(item, null).Width);
            // The local copy lives in the data folder, in a string table subfolder, in a file
            // named by the item's Id.
            string local = Path.Combine(AppPaths.DataFolder, GetString(5286), item.Id);
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            IconFileTests.Sample(8, Color.Blue).Save(local, ImageFormat.Png);
            try
            {
                // Once an 8-pixel PNG sits at the local path, it takes precedence over IconPath.
                Assert.Equal(8, IconProvider.LoadIconOrDefault(item, null).Width);
            }
            finally
            {
                // Deleting the copy in finally leaves no stray file in the shared data folder.
                File.Delete(local);
            }
        }

        [Fact]
        public void IconLocationSplitsAtTheLastSeparator()
        {
            string sep = GetString(5312), file = DriveTests.RedIcon(Path.Combine(IconFileTests.NewFolder(), "a.ico"));
            // A bare path to an existing file parses with code 0.
            Assert.Equal(new NameAndCode { Name = file, Code = 0 }, IconProvider.ParseIconLocation(file));
            Assert.Null(IconProvider.ParseIconLocation(file + ".none"));
            // A path to a file that doesn't exist gives null, and so does "a.dll" with the
            // non-numeric index "x".
            Assert.Null(IconProvider.ParseIconLocation("a.dll" + sep + "x"));
            // The index is read from one character past the separator's start.
            NameAndCode? entry = IconProvider.ParseIconLocation(" a" + sep + "b.dll " + sep + "3");
            // The split happens at the last separator, so the name keeps the earlier one. The
            // space before "a" and the space after "b.dll" are trimmed.
            Assert.Equal(new NameAndCode { Name = "a" + sep + "b.dll", Code = int.Parse(sep.Substring(1) + "3") }, entry);
            Assert.Equal(32, IconProvider.LoadBitmapFromPath(file).Width);
            // An empty path gives no bitmap.
            Assert.Null(IconProvider.LoadBitmapFromPath(""));
        }
    }
}
