/*
 * Keeps one process-wide store of file entries, saved in the app data file named by a resource,
 * and offers static helpers that forward to that instance. Lookups and removals go through the
 * base store's dictionary. IsBlocked first turns away any path whose extension has a shell icon.
 * The two factory methods build entries stamped with the current time, which callers can pass to
 * AddEntries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using Storage;
using EntryViews;
using AppStorage;
using Storage2;
using FileWatching;
using IconLibrary;
using Logging;
using CommonUtil.Properties;

namespace RecentFiles
{
    public class RecentFileManager : FileBackedStore<FileItemView>
    {
        private static RecentFileManager manager = null;
        private static readonly object thisLock = new object();
        
        public RecentFileManager()
        {
            // Sets fileName before Initialize, because Initialize loads and watches the file under
            // that name.
            fileName = Resources.LnkIconFile;
            Initialize();
        }

        public bool Contains(string path)
        {
            // Lower-cases the path first, because FindEntry matches keys exactly and keys are
            // stored lower-cased.
            path = path.ToLower();
            return FindEntry(path) != null;
        }

        public static RecentFileManager Default
        {
            get
            {
                // Double-checked test: the outer check skips the lock once the instance exists,
                // and the inner one stops two threads that both saw null from each building an
                // instance.
                if (manager == null)
                {
                    lock (thisLock)
                    {
                        if (manager == null)
                        {
                            manager = new RecentFileManager();
                        }
                    }
                }
                return manager;
            }
        }

        public static void Remove(string path, bool isWriteToFile = true)
        {
            Default.RemoveByKey(path, isWriteToFile);
        }

        public static FileItemView Find(string path)
        {
            return Default.FindEntry(path);
        }

        public static bool IsBlocked(string path)
        {
            if (ShellIconStore.HasExtensionIcon(Path.GetExtension(path)))
            {
                Logger.LogDebug(string.Format(Resources.LnkIgnoreDirMessage, path));
                return true;
            }
            return Default.Contains(path);
        }

        public static void Rename(FileItemView lnk, string newPath)
        {
            Default.UpdatePath(lnk, newPath);
        }

        public static List<FileItemView> GetEntries()
        {
            // Returns the list that Refresh last loaded, not the dictionary. It is null when no
            // file existed at load time, and adds or removes show up here only after a reload.
            return Default.entries;
        }

        public static void AddEntries(List<FileItemView> lnks)
        {
            Default.AddRange(lnks);
        }

        public static bool RemovePaths(List<string> paths)
        {
            return Default.RemoveRange(paths);
        }

        public static FileItemView CreateEntry(string path, string iconPath)
        {
            return new FileItemView() { Path = path, SetTime = DateTime.Now.ToString(Resources.Lnk_DateTimePattern), IconPath = iconPath };
        }

        public static FileItemView CreateColoredEntry(string path, Color color)
        {
            return new FileItemView() { Path = path, SetTime = DateTime.Now.ToString(Resources.Lnk_DateTimePattern), IconColor = string.Format(Resources.Lnk_IconLocationPattern, color.R, color.G, color.B) };
        }
    }
}
