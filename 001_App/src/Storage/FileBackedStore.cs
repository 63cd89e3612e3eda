/*
 * Holds a file-backed collection of entries under the app data folder for a subclass that sets
 * fileName and then calls Initialize. Initialize loads the file through StorageGateway and starts
 * a debounced watcher. Each reported change reloads the file and raises Changed, Updated and
 * Reloaded, in that order, with the freshly loaded list. Mutations change the dictionary and save
 * its values, while this class replaces the entries list only in Refresh. A reload that throws is
 * rethrown through the WPF dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using FileWatching;
using FileEntries;
using AppStorage;
using Storage2;

namespace Storage
{
    /// <summary>
    /// Keeps entries in a dictionary keyed by lower-cased Path and rewrites the whole file after
    /// every change. The methods that touch the dictionary are synchronized, because the watcher
    /// reloads it on another thread.
    /// </summary>
    public abstract class FileBackedStore<T> where T : FileItem
    {
        /// <summary>
        /// Maps each lower-cased Path to its entry. A later item with the same lowered path
        /// replaces an earlier one, so C:\A.txt and c:\a.txt share the key c:\a.txt.
        /// </summary>
        private Dictionary<string, T> innerDic;
        /// <summary>
        /// The list as last loaded. It can still hold empty-path items and case-only duplicates
        /// that the dictionary drops, and it is null when the file was missing.
        /// </summary>
        protected List<T> entries;
        protected string fileName;
        private string dirPath;

        public event Action<List<T>> Changed;

        public event Action<List<T>> Updated;

        public event Action<List<T>> Reloaded;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Initialize()
        {
            // Loads first, because CreateWatcher may create an empty file and OnFileChanged reloads
            // from it on each change.
            Refresh();
            CreateWatcher();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateWatcher()
        {
            if (fileName == null)
            {
                return;
            }
            string fileFullName = Path.Combine(dirPath, fileName);
            if (!File.Exists(fileFullName))
            {
                // Creates an empty file and closes its handle at once, so the watcher has a file
                // to watch and no handle stays open.
                File.Create(fileFullName).Dispose();
            }
            DebouncedFileWatcher watcher = new DebouncedFileWatcher(OnFileChanged, 5);
            watcher.StartWatching(dirPath, fileName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            try
            {
                Refresh();
                if (Changed != null)
                {
                    Changed(entries);
                }
                if (Updated != null)
                {
                    Updated(entries);
                }
                if (Reloaded != null)
                {
                    Reloaded(entries);
                }
            }
            catch (Exception ex)
            {
                // Hands a delegate that rethrows ex to the WPF dispatcher, so the failure is
                // raised on the dispatcher's thread rather than on the thread that called
                // OnFileChanged.
                Action action = delegate
                {
                    throw ex;
                };
                InvokeOnDispatcher(action);
            }
        }

        /// <summary>
        /// Kept out of OnFileChanged so that only a failed reload loads WPF's Application: Mono,
        /// which has no WPF, cannot compile a method that names it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InvokeOnDispatcher(Action action)
        {
            Application.Current.Dispatcher.Invoke(action);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        public T FindEntry(string path)
        {
            // This is an exact, case-sensitive key match, so callers must lower-case the path
            // first, as Contains does; a miss returns default(T).
            if (ContainsPath(path))
            {
                return innerDic[path];
            }
            return default(T);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        public void UpdatePath(T element, string newPath)
        {
            // The element is stored under the key of its old path, and only its Path property
            // changes. FindEntry with the new path therefore misses until a Refresh rebuilds the
            // keys from the saved file.
            string key = element.Path.ToLower();
            if (!innerDic.Keys.Contains(key, StringComparer.InvariantCultureIgnoreCase))
            {
                innerDic.Add(key, default(T));
            }
            innerDic[key] = element;
            element.Path = newPath;
            IEnumerable<T> elements = (from t in innerDic
                                       select t.Value).ToList();
            WriteToFile(elements);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        public void Add(T element, bool isWriteToFile = true)
        {
            // Inserts or replaces: a path that differs only in case overwrites the earlier
            // element. A null Path throws here before anything changes.
            string key = element.Path.ToLower();
            if (!innerDic.Keys.Contains(key))
            {
                innerDic.Add(key, default(T));
            }
            innerDic[key] = element;
            if (isWriteToFile)
            {
                IEnumerable<T> elements = (from t in innerDic
                                           select t.Value).ToList();
                WriteToFile(elements);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        public void AddRange(List<T> elements)
        {
            if (elements == null || elements.Count == 0)
            {
                return;
            }
            foreach (T item in elements)
            {
                // Add is synchronized too, but the monitor is reentrant, so this call does not
                // block on the lock AddRange already holds. Passing false defers the save to the
                // single write below.
                Add(item, false);
            }
            IEnumerable<T> elements2 = (from t in innerDic
                                        select t.Value).ToList();
            WriteToFile(elements2);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        public bool RemoveByKey(string path, bool isWriteToFile = true)
        {
            // Matches the key as given, so the path must already be lower-cased. The file is
            // rewritten even when nothing was removed.
            bool result = innerDic.Remove(path);
            if (isWriteToFile)
            {
                IEnumerable<T> elements = from t in innerDic
                                          select t.Value;
                WriteToFile(elements);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        public bool RemoveRange(List<string> paths)
        {
            bool removedAny = false;
            if (paths == null || paths.Count == 0)
            {
                return removedAny;
            }
            foreach (string path in paths)
            {
                // The OR keeps the result true once any removal succeeds: for ["a", "b"] with only
                // "b" stored, it returns true.
                removedAny |= RemoveByKey(path.ToLower(), false);
            }
            IEnumerable<T> elements = from t in innerDic
                                      select t.Value;
            WriteToFile(elements);
            return removedAny;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ContainsPath(string path)
        {
            return innerDic.Keys.Contains(path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteToFile(IEnumerable<T> values)
        {
            string filePath = Path.Combine(dirPath, fileName);
            StorageGateway.Save(values, filePath, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
        private List<T> Refresh()
        {
            List<T> list = null;
            string filePath = Path.Combine(dirPath, fileName);
            // A missing file leaves list null, so the dictionary is cleared and entries becomes
            // null.
            if (File.Exists(filePath))
            {
                list = StorageGateway.Load<List<T>>(filePath, false);
            }
            innerDic.Clear();
            if (list != null)
            {
                foreach (T item in list)
                {
                    // Items with a null or empty Path stay in the entries list but get no key.
                    if (!string.IsNullOrEmpty(item.Path))
                    {
                        string key = item.Path.ToLower();
                        if (!innerDic.Keys.Contains(key))
                        {
                            innerDic.Add(key, default(T));
                        }
                        innerDic[key] = item;
                    }
                }
            }
            entries = list;
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected FileBackedStore()
        {
            // The base constructor runs before the subclass constructor body, so dirPath is set by
            // the time the subclass assigns fileName and calls Initialize.
            innerDic = new Dictionary<string, T>();
            dirPath = AppPaths.AppDataFolder;
        }
    }
}
