/*
 * Drives two file-backed stores: the customised link store and the overlay history, which is
 * aliased History. Each change is wrapped in Reloads, which waits for the store's watcher to
 * reload its file before the next step runs. Each test puts its entries under a new Guid folder so
 * they don't clash with other data in the shared default stores. The tests check adding, finding,
 * renaming and removing, many adds during reloads, matching on path plus kind, and pickup of a
 * file rewritten outside the store along with the Changed and Updated events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Threading;
using AppStorage;
using EntryViews;
using FileEntries;
using OverlayKinds;
using RecentFiles;
using Storage;
using Storage2;
using Xunit;
using History = RecentFiles2.RecentFileManager;
using Store = RecentFiles.RecentFileManager;

namespace CommonUtil.Tests
{
    public class RecentFilesTests
    {
        // Every write makes the store's watcher reload the file after its delay: wait for that
        // (bounded) so the next step does not race the reload.
        static void Reloads<T>(FileBackedStore<T> store, Action change) where T : FileItem
        {
            using (var done = new ManualResetEventSlim())
            {
                // The first Reloaded after the change sets the event. Wait(10000) returns false,
                // and so fails the test, if no reload arrives within 10 seconds.
                Action<List<T>> seen = l => done.Set();
                store.Reloaded += seen;
                try
                {
                    change();
                    Assert.True(done.Wait(10000));
                    Thread.Sleep(150);
                }
                finally { store.Reloaded -= seen; }
            }
        }

        /// <summary>
        /// A fresh folder per call, for example "/r/" plus 32 hex digits plus "/", so that prefix
        /// checks such as StartsWith(dir) see only this test's entries.
        /// </summary>
        static string NewDir() => "/r/" + Guid.NewGuid().ToString("N") + "/";

        [Fact]
        public void CustomisedFilesAreAddedFoundRenamedAndRemoved()
        {
            var store = RecentFileManager.Default;
            string dir = NewDir();
            var a = RecentFileManager.CreateEntry(dir + "A.lnk", "a.ico");
            var b = RecentFileManager.CreateColoredEntry(dir + "B.lnk", Color.FromArgb(9, 1, 2, 3));
            // The alpha of 9 is not kept: the stored colour reads back as opaque RGB 1,2,3.
            Assert.Equal(Color.FromArgb(1, 2, 3), ColorTranslator.FromHtml(b.IconColor));
            // SetTime is a string that starts with the current four-digit year.
            Assert.Equal(DateTime.Now.Year.ToString(), a.SetTime.Substring(0, 4));

            Reloads(store, () => store.Add(a));
            Reloads(store, () => RecentFileManager.AddEntries(new List<FileItemView> { b }));
            // Contains ignores case, so the upper-cased folder with "a.LNK" still matches. Find
            // only matches the lowercased path: the original mixed-case path gives null.
            Assert.True(store.Contains(dir.ToUpper() + "a.LNK"));
            Assert.Equal("a.ico", RecentFileManager.Find((dir + "a.lnk").ToLower()).IconPath);
            Assert.Null(RecentFileManager.Find(dir + "A.lnk"));

            // Rename takes the found entry and a new path. After it, the old path is gone and the
            // new path is listed with the case it was given.
            Reloads(store, () => RecentFileManager.Rename(RecentFileManager.Find((dir + "a.lnk").ToLower()), dir + "C.lnk"));
            Assert.False(store.Contains(dir + "A.lnk"));
            Assert.Contains(RecentFileManager.GetEntries(), e => e.Path == dir + "C.lnk");

            Reloads(store, () => RecentFileManager.Remove((dir + "B.lnk").ToLower()));
            Assert.False(store.Contains(dir + "B.lnk"));
            Assert.True(store.Contains(dir + "C.lnk"));
            // With one stored path and one unknown path, RemovePaths still returns true.
            Reloads(store, () => Assert.True(RecentFileManager.RemovePaths(new List<string> { dir + "C.lnk", dir + "X.lnk" })));
            // The ?? covers a null result from GetEntries once this folder's entries are gone.
            Assert.DoesNotContain(RecentFileManager.GetEntries() ?? new List<FileItemView>(), e => e.Path.StartsWith(dir));
        }

        [Fact]
        public void AddsWhileTheWatcherReloadsAreKept()
        {
            var store = RecentFileManager.Default;
            string dir = NewDir();
            var paths = new List<string>();
            for (int i = 0; i < 500; i++)
                paths.Add(dir + i + ".lnk");
            // All 500 adds run inside one change while the watcher may still be reloading after
            // earlier writes, and every path must still be present afterwards.
            Reloads(store, () => paths.ForEach(path => store.Add(RecentFileManager.CreateEntry(path, "a.ico"))));
            Assert.All(paths, path => Assert.True(store.Contains(path)));
            // The 500 entries are removed again so the shared store does not keep growing between
            // runs.
            Reloads(store, () => RecentFileManager.RemovePaths(paths));
        }

        [Fact]
        public void HistoryMatchesPathAndKind()
        {
            var store = History.Default;
            string dir = NewDir();
            Reloads(store, () => History.ReplaceFiles(new List<OverlayFiles.OverlayFileItem> {
                History.CreateEntry(dir + "A.txt", OverlayIconKind.Warning), History.CreateEntry(dir + "B.txt", OverlayIconKind.Ok) }));
            // Exists matches the path without regard to case, but the kind must match too: A.txt
            // stored as Warning is not found as Error.
            Assert.True(History.Exists(dir + "a.TXT", OverlayIconKind.Warning));
            Assert.False(History.Exists(dir + "A.txt", OverlayIconKind.Error));
            Assert.Contains(History.GetRecentFiles(), e => e.Path == dir + "B.txt");

            // "B.TXT" in upper case still removes the B.txt entry.
            Reloads(store, () => History.RemoveFiles(new List<string> { dir + "A.txt", dir + "B.TXT" }));
            Assert.False(History.Exists(dir + "A.txt", OverlayIconKind.Warning));
            Assert.False(History.Exists(dir + "B.txt", OverlayIconKind.Ok));
        }

        [Fact]
        public void ChangeByAnotherWriterIsReloaded()
        {
            var store = RecentFileManager.Default;
            // The store's file is the resource string "LnkIconFile" in the library's resources,
            // placed under the app data folder; saving to it triggers the reload waited for below.
            string file = Path.Combine(AppPaths.AppDataFolder, new ResourceManager("CommonUtil.Properties.Resources", typeof(Store).Assembly).GetString("LnkIconFile"));
            string path = NewDir() + "w.lnk";
            var events = new List<string>();
            store.Changed += l => events.Add("Changed");
            store.Updated += l => events.Add("Updated");
            // This change goes around the store: it loads the file through StorageGateway, appends
            // an entry and saves, so only the watcher's reload can bring the entry into the store.
            Reloads(store, () =>
            {
                var list = StorageGateway.Load<List<FileItemView>>(file) ?? new List<FileItemView>();
                list.Add(RecentFileManager.CreateEntry(path, "w.ico"));
                StorageGateway.Save(list, file);
            });
            Assert.True(store.Contains(path));
            Assert.Contains("Changed", events);
            Assert.Contains("Updated", events);
            Reloads(store, () => RecentFileManager.Remove(path));
        }
    }
}
