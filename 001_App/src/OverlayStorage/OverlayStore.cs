/*
 * Keeps the overlay ImageItem list in OverlayItems.json under the app data folder through
 * StorageGateway, with an in-memory list as fallback. The static constructor fixes the path before
 * any member runs. LoadOverlayItems reads the file, uses the cache when the read yields null, and
 * fills in missing thumbnails from ShellIconStore. SaveOverlayItems writes to the same path.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using App.Keys;
using AppStorage;
using IconLibrary;
using Storage2;
using ViewModels2;

namespace OverlayStorage
{
    public class OverlayStore
    {
        /// <summary>
        /// Created empty on the first GetOverlayCache call; LoadOverlayItems returns it only when
        /// nothing was read from the file.
        /// </summary>
        static List<ImageItem> _overlayItems;

        /// <summary>
        /// 本地配置文件
        /// </summary>
        static readonly string Path;

        /// <summary>
        /// 覆盖区项目缓存列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ImageItem> GetOverlayCache()
        {
            if (_overlayItems == null)
            {
                _overlayItems = new List<ImageItem>();
            }
            return _overlayItems;
        }

        /// <summary>
        /// Each access runs LoadOverlayItems again, so the file is read anew every time.
        /// </summary>
        public static List<ImageItem> OverlayItems => LoadOverlayItems();

        /// <summary>
        /// 获取覆盖区项目列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ImageItem> LoadOverlayItems()
        {
            var result = ReadOverlayItems();
            if (result == null)
            {
                result = GetOverlayCache();
            }

            foreach (ImageItem item in result)
            {
                // Only missing thumbnails are fetched, looked up by the item's Name, so items that
                // already carry one keep it.
                if (item.Thumbnail == null)
                {
                    item.Thumbnail = ShellIconStore.GetIconBitmap(item.Name);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取覆盖区项目(从配置文件中)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static List<ImageItem> ReadOverlayItems()
        {
            return StorageGateway.Load<List<ImageItem>>(Path);
        }

        /// <summary>
        /// 保存覆盖区项目(到配置文件中)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveOverlayItems(IEnumerable<ImageItem> items)
        {
            // Writes with StorageGateway's default encrypt value of false.
            StorageGateway.Save(items, Path);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static OverlayStore()
        {
            Path = System.IO.Path.Combine(
                AppPaths.AppDataFolder,
                "OverlayItems.json");
        }
    }
}
