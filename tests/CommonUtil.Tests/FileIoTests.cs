using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using FileIO;
using FileWatching;
using TempWorkspaces;
using Xunit;

namespace CommonUtil.Tests
{
    public class FileIoTests
    {
        [Fact]
        public void TextIsWrittenAppendedAndReadBack()
        {
            string path = Path.Combine(IconFileTests.NewFolder(), "sub", "a.txt");
            // A missing file reads as an empty string instead of throwing.
            Assert.Equal("", FileHelper.ReadAllText(path));
            // The "sub" folder does not exist yet; writing creates it.
            FileHelper.WriteToFile(path, "old text");
            // WriteToFile replaces the content, so "old text" is gone.
            FileHelper.WriteToFile(path, "über");
            FileHelper.AppendText(path, "-x");
            FileHelper.WriteLine(path, "end", true);
            Assert.Equal("über-xend" + System.Environment.NewLine, FileHelper.ReadAllText(path));

            // false overwrites the file, and this time the text is written as UTF-16.
            FileHelper.WriteLine(path, "ü", false, Encoding.Unicode);
            // The UTF-16 little-endian mark FF FE comes first, then ü as FC 00.
            Assert.Equal(new byte[] { 0xFF, 0xFE, 0xFC, 0 }, new List<byte>(File.ReadAllBytes(path)).GetRange(0, 4));
            Assert.Equal("ü" + System.Environment.NewLine, FileHelper.ReadAllText(path));
        }

        [Fact]
        public void EventsWithinTheDelayGiveOneNoticePerName()
        {
            var seen = new List<string>();
            var done = new ManualResetEventSlim();
            var watcher = new DebouncedFileWatcher((s, e) =>
            {
                lock (seen) { seen.Add(e.ChangeType + " " + e.Name); if (seen.Count == 2) done.Set(); }
            }, 200);
            string dir = IconFileTests.NewFolder();
            watcher.OnFileEvent(null, new FileSystemEventArgs(WatcherChangeTypes.Created, dir, "a"));
            watcher.OnFileEvent(null, new FileSystemEventArgs(WatcherChangeTypes.Deleted, dir, "b"));
            // Two events for "a" within the delay collapse into one notice.
            watcher.OnFileEvent(null, new FileSystemEventArgs(WatcherChangeTypes.Changed, dir, "a"));
            // Nothing is reported before the delay has passed.
            Assert.Empty(seen);
            Assert.True(done.Wait(5000));
            // The wait confirms that no third notice arrives late.
            Thread.Sleep(400);
            // Each name is reported as Changed, whatever its event type was.
            Assert.Equal(new[] { "Changed a", "Changed b" }, seen);
        }

        [Fact]
        public void WorkspaceIsClearedWithItsContent()
        {
            string ws = TempWorkspace.GetWorkspacePath();
            Directory.CreateDirectory(Path.Combine(ws, "d"));
            File.WriteAllText(Path.Combine(ws, "d", "f.txt"), "x");
            TempWorkspace.ClearWorkspace();
            Assert.False(Directory.Exists(ws));
            // Clearing a workspace that is already gone does not throw.
            TempWorkspace.ClearWorkspace();
        }
    }
}
