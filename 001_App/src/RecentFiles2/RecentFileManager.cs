/*
 * Keeps the history of local files as OverlayFileItem entries through one lazily created
 * RecentFileManager built on FileBackedStore. The constructor sets the store name and calls
 * Initialize, so the first access to Default loads the history. The static methods all go through
 * Default. CreateEntry only builds an item stamped with the current time; adding it to the store
 * is up to the caller.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Storage;
using OverlayFiles;
using OverlayKinds;
using Storage2;

namespace RecentFiles2
{
    public class RecentFileManager : FileBackedStore<OverlayFileItem>
    {
        /// <summary>
        /// 本地文件历史管理器单例实例
        /// </summary>
        static RecentFileManager manager = null;

        /// <summary>
        /// 本地文件历史管理器单例实例锁对象
        /// </summary>
        static readonly object syncRoot = new object();

        /// <summary>
        /// 初始化<see cref="RecentFileManager"/>类的新实例.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RecentFileManager()
            : base()
        {
            //设置快捷访问的名称
            fileName = "本地文件历史管理器";

            //加载历史数据并提供给列表
            Initialize();
        }

        /// <summary>
        /// 获取本地文件历史管理器默认实例
        /// </summary>
        public static RecentFileManager Default
        {
            // Double-checked locking: the outer null test skips the lock once the instance exists.
            // The inner test stops a thread that waited on the lock from building a second
            // manager.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (manager == null)
                {
                    lock (syncRoot)
                    {
                        if (manager == null)
                        {
                            // Constructing the manager runs Initialize, so the history load
                            // happens here, inside the lock.
                            manager = new RecentFileManager();
                        }
                    }
                }

                return manager;
            }
        }

        /// <summary>
        /// 获取所有历史数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<OverlayFileItem> GetRecentFiles()
        {
            return Default.entries;
        }

        /// <summary>
        /// 判断本地文件是否已经存在
        /// </summary>
        /// <param name="path">本地文件路径</param>
        /// <param name="kind">文件类型</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Exists(string path, OverlayIconKind kind)
        {
            // Goes through Default, so calling this first triggers creation and loading of the
            // manager.
            return Default.ContainsEntry(path, kind);
        }

        /// <summary>
        /// 覆盖历史数据
        /// </summary>
        /// <param name="items">历史数据集合</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReplaceFiles(List<OverlayFileItem> items)
        {
            Default.AddRange(items);
        }

        /// <summary>
        /// 移除指定的历史记录
        /// </summary>
        /// <param name="items">历史记录字符串集合</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveFiles(List<string> items)
        {
            Default.RemoveRange(items);
        }

        /// <summary>
        /// 判断本地文件是否已经存在
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ContainsEntry(string path, OverlayIconKind kind)
        {
            // The path is lower-cased before FindEntry, so the lookup always receives the
            // lower-case form of whatever the caller passed.
            path = path.ToLower();
            OverlayFileItem entry = FindEntry(path);

            // True only when an entry is found and its kind equals the requested one; a matching
            // path with a different kind gives false.
            return
                entry != null &&
                entry.OverlayIconType == kind;
        }

        /// <summary>
        /// 创建文件历史
        /// </summary>
        /// <param name="path">本地文件路径</param>
        /// <param name="kind">文件类型</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static OverlayFileItem CreateEntry(string path, OverlayIconKind kind)
        {
            // SetTime stores the current local time as a string in the given format, and the path
            // is kept exactly as passed, without lower-casing.
            return new OverlayFileItem
            {
                Path = path,
                SetTime = DateTime.Now.ToString("ˇu=m7>c=}6½0G<¬¨º"),
                OverlayIconType = kind
            };
        }
    }
}
