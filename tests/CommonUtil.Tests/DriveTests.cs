/*
 * Runs the drive, folder-icon and desktop-icon helpers on real files, the working folder and the
 * current user's registry, deleting the registry keys its tests name in finally blocks. A drive
 * icon is followed through its profile entry, desktop.ini, a registry default and the shell.
 * Folder entries go through a name,code key and a name|code key, drives through their listing and
 * usage, and device messages through DriveWatcher's events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using AppDataStorage;
using DesktopShortcuts;
using DriveNotifications;
using DriveStorage;
using DriveWatching;
using FileAssociations;
using KeyTypes;
using Microsoft.Win32;
using RegistryAccess;
using ShortcutTypes;
using Xunit;
using static Strings2.StringTable;

namespace CommonUtil.Tests
{
    public class DriveTests
    {
        /// <summary>
        /// Saves a one-image 32-pixel icon made from IconFileTests.Sample(32, Color.Red) at path
        /// and returns path, so a call can sit inside another call's argument.
        /// </summary>
        internal static string RedIcon(string path)
        {
            var file = new IconFiles.IconFile();
            file.AddImage(IconFileTests.Sample(32, Color.Red), new Rectangle(0, 0, 32, 32));
            file.Save(path);
            return path;
        }

        /// <summary>
        /// Samples the pixel at three quarters of the width and half the height, (24, 16) for a
        /// 32-pixel icon; the tests expect a nonzero alpha there for RedIcon's image and 0 for the
        /// shell's blank drive icon.
        /// </summary>
        static int CentreAlpha(Icon icon) => icon.ToBitmap().GetPixel(icon.Width * 3 / 4, icon.Height / 2).A;

        [Fact]
        public void DriveIconComesFromProfileThenRegistryThenShell()
        {
            // The drive root is the relative folder "Q" plus GetString(7888), and key is the
            // current-user registry key the finally block removes.
            string dir = IconFileTests.NewFolder(), root = "Q" + GetString(7888), key = GetString(10444) + "Q" + GetString(10572);
            // CurrentDirectory is process-wide, so the original is kept here and restored in
            // finally even when an assertion fails.
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;   // drive roots here are hidden-string paths, relative to it
            try
            {
                Directory.CreateDirectory(root);
                RedIcon(Path.Combine(root, "b.ico"));
                // ReadProfileEntry then parses the stored text "b.ico,0" back into its name and
                // its index.
                DriveHelper.SetDriveIconPath('Q', "b.ico,0");
                Assert.Equal(new NameAndCode { Name = "b.ico", Code = 0 }, ProfileStore.ReadProfileEntry('Q'));
                Assert.NotEqual(0, CentreAlpha(DriveHelper.GetDriveIcon('Q')));   // the file beside the drive root
                // ClearDriveIcon answers true only when there was an entry to remove, so the
                // second call gives false.
                Assert.True(DriveHelper.ClearDriveIcon('Q'));
                Assert.Null(ProfileStore.ReadProfileEntry('Q'));
                Assert.False(DriveHelper.ClearDriveIcon('Q'));
                Assert.Equal(0, CentreAlpha(DriveHelper.GetDriveIcon('Q')));   // the shell's blank drive icon
                // The profile entry says index 0 and desktop.ini says 7; RefreshEntry returning 7
                // shows desktop.ini is read, and afterwards the profile entry is gone.
                ProfileStore.SaveEntry('Q', "b.ico,0");
                File.WriteAllText(Path.Combine(root, "desktop.ini"), "[.ShellClassInfo]\r\nIconResource=b.ico,7\r\n");
                Assert.Equal(new NameAndCode { Name = "b.ico", Code = 7 }, ProfileStore.RefreshEntry('Q'));
                Assert.Null(ProfileStore.ReadProfileEntry('Q'));
                // SetDefaultIconPath writes a registry default naming a.ico, and GetDriveIcon is
                // then expected to show a filled icon again.
                Assert.True(DriveHelper.SetDefaultIconPath('Q', RedIcon(Path.Combine(dir, "a.ico"))));
                Assert.NotEqual(0, CentreAlpha(DriveHelper.GetDriveIcon('Q')));
                // Here the key it looks for (hidden-string path + letter) is not the one SetDefaultIconPath wrote.
                Assert.False(DriveHelper.DeleteDriveIconKey('Q'));
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                // Passing false lets cleanup go on when the key was never created.
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
            // Runs after the working folder is restored; the folder must exist beside the
            // application under the name GetString(4192).
            string hidden = ProfileStore.GetOrCreateHiddenDirectory();
            Assert.True(Directory.Exists(hidden) && hidden == Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GetString(4192)));
        }

        [Theory]
        [InlineData(true, 0)]   // an existing file with an index
        [InlineData(true, 10406)]
        [InlineData(false, 10422)]
        public void DefaultIconPathMustNameAnExistingFile(bool withIndex, int message)
        {
            string path = Path.Combine(IconFileTests.NewFolder(), "a.ico"), key = GetString(10444) + "r" + GetString(10572);
            // Only the message 0 row creates a.ico; rows with an index append GetString(5312) and
            // "3". A missing file must throw with the string for message followed by the location
            // as passed, and leave no key.
            string location = message == 0 ? RedIcon(path) + GetString(5312) + "3" : withIndex ? path + GetString(5312) + "3" : path;
            try
            {
                if (message == 0)
                    Assert.True(DriveHelper.SetDefaultIconPath('r', location));
                else
                    Assert.Equal(GetString(message) + location, Assert.Throws<FileNotFoundException>(() => DriveHelper.SetDefaultIconPath('r', location)).Message);
                Assert.Equal(message == 0, RegistryHelper.KeyExists(RegistryHive.CurrentUser, key));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }

        [Theory]
        [InlineData(8012, "a.ico,4", "a.ico", 4)]
        [InlineData(8012, "a,b.ico,4", null, 0)]
        [InlineData(8012, "a.ico|4", null, 0)]
        [InlineData(8040, "a.ico|-3", "a.ico", -3)]
        [InlineData(8040, "a.ico,3", null, 0)]
        [InlineData(8040, "a.ico|99999999999", null, 0)]
        public void FolderEntriesAreNameCommaCodeOrNamePipeCode(int keyId, string value, string name, int code)
        {
            string dir = IconFileTests.NewFolder();
            // Builds an ini file named GetString(7952) with one section and one key line;
            // "a.ico|99999999999" fails because the number exceeds the Int32 maximum of
            // 2147483647, while the negative code -3 is kept.
            File.WriteAllText(Path.Combine(dir, GetString(7952)), "[" + GetString(7978) + "]\r\n" + GetString(keyId) + "=" + value + "\r\n");
            NameAndCode? entry = keyId == 8012 ? ProfileStore.ReadEntryFromFolder(dir) : ProfileStore.ReadPipeDelimitedEntry(dir);
            Assert.Equal(name == null ? (NameAndCode?)null : new NameAndCode { Name = name, Code = code }, entry);
        }

        [Fact]
        public void StoredFolderEntryCountsOnlyWhenItsFileExists()
        {
            string dir = IconFileTests.NewFolder(), ini = Path.Combine(dir, GetString(7952));
            // The section ends right after the 8040 key's "=", so each text appended below becomes
            // that key's value.
            string section = "[" + GetString(7978) + "]\r\n" + GetString(8012) + "=k.ico,1\r\n" + GetString(8040) + "=";
            RedIcon(Path.Combine(dir, "a.ico"));
            File.WriteAllText(Path.Combine(dir, "desktop.ini"), "[.ShellClassInfo]\r\nIconResource=a.ico,5\r\n");
            var shell = new NameAndCode { Name = "a.ico", Code = 5 };
            Assert.Equal(shell, ProfileStore.ReadNativeEntry(dir));
            // none.ico does not exist in dir, so ResolveEntry falls back to desktop.ini's a.ico,5;
            // sub/b.ico does exist, so it is chosen next.
            File.WriteAllText(ini, section + "none.ico|2\r\n");
            Assert.Equal(shell, ProfileStore.ResolveEntry(dir));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            RedIcon(Path.Combine(dir, "sub", "b.ico"));
            File.WriteAllText(ini, section + "sub/b.ico|2\r\n");
            Assert.Equal(new NameAndCode { Name = "sub/b.ico", Code = 2 }, ProfileStore.ResolveEntry(dir));
            ProfileStore.SaveResolvedEntry(dir);
            Assert.Contains(GetString(8040) + "=" + string.Format(GetString(3758), "sub/b.ico", 2), File.ReadAllText(ini));
            NameAndCode cached = ProfileStore.GetCachedEntry();   // the data folder's shell icon
            Assert.Equal(ProfileStore.ReadNativeEntry(AppStorage.AppPaths.AppDataFolder), cached);
            ProfileStore.SaveEntryToFolder(dir);
            Assert.Contains(GetString(8040) + "=" + string.Format(GetString(3758), cached.Name, cached.Code), File.ReadAllText(ini));
            // Clearing drops only the pipe-form entry; the comma-form k.ico,1 entry stays
            // readable.
            ProfileStore.ClearEntryFromFolder(dir);
            Assert.Null(ProfileStore.ReadPipeDelimitedEntry(dir));
            Assert.Equal(new NameAndCode { Name = "k.ico", Code = 1 }, ProfileStore.ReadEntryFromFolder(dir));
        }

        [Fact]
        public void DrivesAreListedWithTheirSizes()
        {
            List<DriveEntry> drives = DriveHelper.GetDriveInfos();
            Assert.Equal(DriveInfo.GetDrives().Select(d => d.Name), drives.Select(d => d.Name));
            DriveEntry root = drives.First(d => d.Name == "/");
            Assert.Equal(DriveType.Fixed, root.GetDriveType());
            Assert.InRange(root.GetFreeSpace(), 1, root.GetTotalSize());
            Assert.Equal(GetString(6630), root.FullName);
            Assert.Equal(GetString(6658), root.FullSize);
            string device = string.Format(GetString(10600), '/');   // the path the storage query opens, made in the working folder
            File.WriteAllText(device, "");
            try { Assert.False(DriveHelper.IsRemovableDrive('/')); } finally { File.Delete(device); }
        }

        [Theory]
        [InlineData(127, 88, 6682)]
        [InlineData(100, 90, 6682)]
        [InlineData(99, 91, 6700)]
        [InlineData(0, 100, 6700)]
        public void UsedPercentTruncatesAndColoursAbove90(long free, int used, int colour)
        {
            // With a total of 1000, the free share is truncated to a whole percent and used is the
            // rest: free 127 gives 12.7, truncated to 12, so 88; free 99 gives 9, so 91. The
            // colour id changes between 90 and 91.
            var drive = new DriveEntry();
            drive.SetTotalSize(1000);
            drive.SetFreeSpace(free);
            Assert.Equal(used, drive.SizeInfo);
            Assert.Equal(GetString(colour), drive.SizeColor);
        }

        [Theory]
        [InlineData(537, 0x8000, 2, DriveChange.Arrived)]
        [InlineData(537, 0x8004, 2, DriveChange.Removed)]
        [InlineData(537, 0x8000, 3, DriveChange.None)]
        [InlineData(537, 0x8001, 2, DriveChange.None)]
        [InlineData(536, 0x8000, 2, DriveChange.None)]
        public void VolumeArrivalAndRemovalBecomeEvents(int msg, int wParam, int deviceType, DriveChange change)
        {
            var watcher = new DriveWatcher();
            var seen = new List<string>();
            watcher.DriveChanged += (s, e) => seen.Add("changed " + e.Change + " " + e.Drive);
            watcher.DriveArrived += (s, e) => seen.Add("arrived");
            watcher.DriveRemoved += (s, e) => seen.Add("removed");
            // Twenty bytes hold five Int32 writes, although the size field records 18; bit 4 of
            // the unit mask marks the one drive.
            IntPtr volume = Marshal.AllocHGlobal(20);
            try
            {
                // DEV_BROADCAST_VOLUME: size, device type, reserved, unit mask (drive E), flags
                foreach (var (offset, value) in new[] { (0, 18), (4, deviceType), (8, 0), (12, 1 << 4), (16, 0) })
                    Marshal.WriteInt32(volume, offset, value);
                bool handled = false;
                // In every row the handler returns zero and leaves handled false; only message 537
                // with wParam 0x8000 or 0x8004 and device type 2 raises events.
                Assert.Equal(IntPtr.Zero, watcher.HandleWindowMessage(IntPtr.Zero, msg, new IntPtr(wParam), volume, ref handled));
                Assert.False(handled);
            }
            finally
            {
                Marshal.FreeHGlobal(volume);
            }
            // DriveChanged must fire before DriveArrived or DriveRemoved.
            var expected = change == DriveChange.None ? new string[0]
                : new[] { "changed " + change + " " + GetString(10834), change == DriveChange.Arrived ? "arrived" : "removed" };
            Assert.Equal(expected, seen);
        }

        [Theory]
        [InlineData(0x1u, 0)]
        [InlineData(0x4u, 2)]
        [InlineData(0x14u, 4)]
        [InlineData(0x800u, 11)]
        [InlineData(0x1000u, -1)]
        [InlineData(0u, -1)]
        public void UnitMaskGivesItsHighestDrive(uint mask, int index)
        {
            // Private rule under DriveChangedEventArgs.Drive, whose format here (a hidden string) shows no letter.
            var letter = typeof(DriveWatcher).GetMethod("DriveLetterFromMask", BindingFlags.NonPublic | BindingFlags.Static);
            // The highest set bit picks the letter: 0x14 has bits 2 and 4, giving index 4, and
            // 0x800 gives 11; bit 12 and an empty mask both give '?'.
            Assert.Equal(index < 0 ? '?' : GetString(10848)[index], letter.Invoke(null, new object[] { mask }));
        }

        [Fact]
        public void StandardDesktopIconsAreShownAndHiddenInTheRegistry()
        {
            int[] names = { 8248, 8328, 8408, 8488, 8568 };   // value name of each ShortcutKind, in order
            try
            {
                foreach (ShortcutKind kind in Enum.GetValues(typeof(ShortcutKind)))
                    foreach (bool show in new[] { true, false })
                    {
                        // Each kind is shown then hidden, and the stored value must read
                        // GetString(8648) when shown and GetString(6734) when hidden; the index
                        // into names relies on ShortcutKind numbering 0 to 4.
                        Assert.True(DesktopShortcutFinder.SetShortcutEnabled(kind, show));
                        Assert.Equal(GetString(show ? 8648 : 6734), RegistryHelper.GetValue(RegistryHive.CurrentUser, GetString(8082), GetString(names[(int)kind])));
                    }
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(GetString(8082), false);
            }
        }
    }
}
