/*
 * Supplies the app's overlay icons, each pairing an OverlayIconKind with a display name and
 * bitmaps. LoadOverlays reads a saved list from a file in the app data folder and falls back to
 * five built-in defaults when nothing is read. It then fills in each item's bitmap from IconCache,
 * plus a 20x20 NormalBitmap cut from it. FindOverlay searches a list loaded once and kept, while
 * SaveOverlays writes to the same file that ReadSavedOverlays reads.
 */
namespace OverlayCatalog
{
    using AppStorage;
    using IconCacheApp;
    using OverlayIcons.Items;
    using OverlayKinds;
    using Storage2;
    using Strings2;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;

    public class OverlayManager
    {
        /// <summary>
        /// Built once and reused, so bitmaps set on its items stay in place across LoadOverlays
        /// calls.
        /// </summary>
        private static List<OverlayIcon> defaultOverlays;

        private static Size normalIconSize;

        /// <summary>
        /// Filled on the first FindOverlay call and never refreshed, so later SaveOverlays calls do
        /// not change what FindOverlay returns.
        /// </summary>
        private static List<OverlayIcon> cachedOverlays;

        private static string overlaysFilePath;

        /// <summary>
        /// Each access runs LoadOverlays again, reading storage anew rather than using
        /// cachedOverlays.
        /// </summary>
        public static List<OverlayIcon> OverlayItems => LoadOverlays();

        [MethodImpl(MethodImplOptions.NoInlining)]
        static OverlayManager()
        {
            normalIconSize = new Size(20, 20);
            overlaysFilePath = Path.Combine(AppPaths.AppDataFolder, StringTable.GetString(7574));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<OverlayIcon> CreateDefaultOverlays()
        {
            if (defaultOverlays == null)
            {
                defaultOverlays = new List<OverlayIcon>
                {
                    new OverlayIcon
                    {
                        OverlayIconType = OverlayIconKind.Ok,
                        OverlayName = StringTable.GetString(7532)
                    },
                    new OverlayIcon
                    {
                        OverlayIconType = OverlayIconKind.Warning,
                        OverlayName = StringTable.GetString(7540)
                    },
                    new OverlayIcon
                    {
                        OverlayIconType = OverlayIconKind.Error,
                        OverlayName = StringTable.GetString(7550)
                    },
                    new OverlayIcon
                    {
                        OverlayIconType = OverlayIconKind.Information,
                        OverlayName = StringTable.GetString(7558)
                    },
                    new OverlayIcon
                    {
                        OverlayIconType = OverlayIconKind.Question,
                        OverlayName = StringTable.GetString(7566)
                    }
                };
            }
            return defaultOverlays;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<OverlayIcon> LoadOverlays()
        {
            List<OverlayIcon> list = ReadSavedOverlays();
            // A null read is treated as no saved list, so the shared defaults are used.
            if (list == null)
            {
                list = CreateDefaultOverlays();
            }
            foreach (OverlayIcon item in list)
            {
                // Items that already have a bitmap, such as reused defaults, are skipped and keep
                // their existing NormalBitmap.
                if (item.Bitmap != null)
                {
                    continue;
                }
                item.Bitmap = GetOverlayBitmap(item.OverlayIconType);
                Bitmap iconBitmap = item.Bitmap;
                // If the cache has no bitmap, the item gets no NormalBitmap and is tried again on
                // the next load.
                if (iconBitmap == null)
                {
                    continue;
                }
                Bitmap bitmap = new Bitmap(iconBitmap.Width / 2, iconBitmap.Height / 2);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    Rectangle destRect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                    int border = 2;
                    // For a 32x32 icon the half bitmap is 16x16 and srcRect is (0, 14, 18, 18), so
                    // columns 0-17 and rows 14-31 are shrunk into 16x16, roughly the lower-left
                    // quarter.
                    Rectangle srcRect = new Rectangle(0, bitmap.Height - border, bitmap.Width + border, bitmap.Height + border);
                    graphics.DrawImage(iconBitmap, destRect, srcRect, GraphicsUnit.Pixel);
                }
                // The crop is scaled to 20x20 whatever the source size, and only this copy is
                // kept, so the intermediate bitmap is disposed.
                item.NormalBitmap = new Bitmap(bitmap, normalIconSize);
                bitmap.Dispose();
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static OverlayIcon FindOverlay(OverlayIconKind kind)
        {
            if (cachedOverlays == null)
            {
                cachedOverlays = LoadOverlays();
            }
            // Returns the first item whose kind matches, or null when none does.
            using (List<OverlayIcon>.Enumerator enumerator = cachedOverlays.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    OverlayIcon current = enumerator.Current;
                    if (current.OverlayIconType == kind)
                    {
                        return current;
                    }
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Bitmap GetOverlayBitmap(OverlayIconKind kind)
        {
            return IconCache.GetIconBitmap(kind);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<OverlayIcon> ReadSavedOverlays()
        {
            return StorageGateway.Load<List<OverlayIcon>>(overlaysFilePath, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveOverlays(IEnumerable<OverlayIcon> overlayItems)
        {
            StorageGateway.Save(overlayItems, overlaysFilePath, false);
        }
    }
}
