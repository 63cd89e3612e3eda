using System.Collections.Generic;
using System.Drawing;
using OverlayKinds;

namespace IconCacheApp
{
    public static class IconCache
    {
        private static readonly Dictionary<OverlayIconKind, Bitmap> bitmaps = new Dictionary<OverlayIconKind, Bitmap>();

        /// <summary>
        /// A stable name per overlay kind.
        /// </summary>
        public static string GetIconName(OverlayIconKind kind)
        {
            return kind.ToString();
        }

        /// <summary>
        /// The kind's overlay art. The art is not part of this code, so each kind gets a blank
        /// transparent 32x32 placeholder, made once and kept.
        /// </summary>
        public static Bitmap GetIconBitmap(OverlayIconKind kind)
        {
            Bitmap bitmap;
            if (!bitmaps.TryGetValue(kind, out bitmap))
            {
                bitmap = new Bitmap(32, 32);
                bitmaps[kind] = bitmap;
            }
            return bitmap;
        }
    }
}
