/*
 * Keeps process-wide GDI+ bitmaps for folders, drives, a default and a blank placeholder, and
 * converts GDI+ bitmaps and icons into WPF image sources. The static constructor fills this cache
 * once. FindShellIconRef picks a system library file and resource code by OS check, and
 * IconExtractor turns that reference into a bitmap. Other loaders resolve a path through
 * ProfileStore, the shell icon provider or the file's associated icon. Three of the conversion
 * helpers create a GDI bitmap handle, build a WPF source from it and free the handle with
 * DeleteObject.
 */
namespace Icons {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using AppDataStorage;
    using AppStorage;
    using IconExtraction;
    using KeyTypes;
    using Session;
    using ShellEnums;
    using ShellIcons;
    using Strings2;

    public class ShellIcons2 {
        /// <summary>
        /// These bitmaps are shared by every caller. DefaultIcon and FolderIcon start as the same
        /// Bitmap instance, so disposing either one disposes the shared object.
        /// </summary>
        private static System.Drawing.Bitmap defaultIcon;
        private static System.Drawing.Bitmap folderIcon;
        private static System.Drawing.Bitmap driveIcon;
        private static System.Drawing.Bitmap blankIcon;

        /// <summary>
        /// Frees the handles that Bitmap.GetHbitmap creates; SetLastError lets a parameterless
        /// Win32Exception pick up the failure code.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject", SetLastError = true)]
        private static extern bool DeleteObject(IntPtr handle);

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ShellIcons2() {
            InitializeIcons();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitializeIcons() {
            // When LoadShellIcon returns null, the folder icon falls back to the entry that
            // ProfileStore.ReadNativeEntry gives for the app data folder.
            FolderIcon = LoadShellIcon(IconTarget.Directory);
            if (FolderIcon == null) {
                FolderIcon = LoadSystemIcon(AppPaths.AppDataFolder);
            }

            // The drive icon has no fallback and stays null when LoadShellIcon returns null.
            DriveIcon = LoadShellIcon(IconTarget.Drive);
            DefaultIcon = FolderIcon;
            BlankIcon = CreateBlankIcon();
        }

        public static System.Drawing.Bitmap DefaultIcon {
            get { return defaultIcon; }
            set { defaultIcon = value; }
        }

        public static System.Drawing.Bitmap FolderIcon {
            get { return folderIcon; }
            set { folderIcon = value; }
        }

        public static System.Drawing.Bitmap DriveIcon {
            get { return driveIcon; }
            set { driveIcon = value; }
        }

        public static System.Drawing.Bitmap BlankIcon {
            get { return blankIcon; }
            // Only InitializeIcons sets the blank icon, while the other three can be replaced by
            // any caller.
            private set { blankIcon = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Drawing.Bitmap LoadIconFromPath(string path) {
            // This loader and LoadSystemIcon differ only in which ProfileStore call turns the path
            // into the name and code pair passed to IconExtractor.
            NameAndCode entry = ProfileStore.ResolveEntry(path);
            return IconExtractor.GetBitmap(IconExtractor.LoadFromFile(entry.Name, entry.Code));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Drawing.Bitmap LoadSystemIcon(string path) {
            NameAndCode entry = ProfileStore.ReadNativeEntry(path);
            return IconExtractor.GetBitmap(IconExtractor.LoadFromFile(entry.Name, entry.Code));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Drawing.Bitmap LoadFileIcon(string path) {
            return ShellIconProvider.GetFileIcon(path, false).ToBitmap();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static System.Drawing.Bitmap LoadShellIcon(IconTarget target) {
            System.Drawing.Bitmap bitmap = null;
            // Yields null rather than throwing when no reference exists for the target.
            NameAndCode? iconRef = FindShellIconRef(target);
            if (iconRef.HasValue) {
                bitmap = IconExtractor.GetBitmap(IconExtractor.LoadFromSpec(iconRef.Value));
            }

            return bitmap;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NameAndCode? FindShellIconRef(IconTarget target) {
            // When SessionInfo.IsVistaOrLater returns false, the legacy library and positive codes
            // are used. Otherwise a different library is used, with -3 for folders and -32 for
            // drives.
            bool modern = SessionInfo.IsVistaOrLater();
            NameAndCode? result;
            result = null;
            if (!modern) {
                result = FindLegacyShellIconRef(target);
            } else {
                // The library file name comes from the string table and is combined with the
                // system folder. If that file is missing, the result stays null.
                string library = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), StringTable.GetString(10780));
                if (File.Exists(library)) {
                    NameAndCode entry;
                    entry = default(NameAndCode);
                    entry.Name = library;
                    // Any target other than Directory or Drive still returns the library name,
                    // with Code left at its default of 0. The legacy branch does the same.
                    if (target == IconTarget.Directory) {
                        entry.Code = -3;
                    } else if (target == IconTarget.Drive) {
                        entry.Code = -32;
                    }

                    result = entry;
                }
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static NameAndCode? FindLegacyShellIconRef(IconTarget target) {
            // In the legacy case a missing library yields null, Directory maps to code 3 and Drive
            // maps to code 8.
            string library = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), StringTable.GetString(10808));
            if (!File.Exists(library)) {
                return null;
            }

            NameAndCode entry;
            entry = default(NameAndCode);
            entry.Name = library;
            if (target == IconTarget.Directory) {
                entry.Code = 3;
            } else if (target == IconTarget.Drive) {
                entry.Code = 8;
            }

            return entry;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static System.Drawing.Bitmap CreateBlankIcon() {
            // Builds a 16x16 transparent image with one short line in its left column, from (0,0)
            // to (0,1), in a colour parsed from an HTML colour string in the string table.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(16, 16);
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
            graphics.Clear(System.Drawing.Color.Transparent);
            graphics.DrawLine(new System.Drawing.Pen(new System.Drawing.SolidBrush(System.Drawing.ColorTranslator.FromHtml(StringTable.GetString(8928)))), new System.Drawing.PointF(0f, 0f), new System.Drawing.PointF(0f, 1f));
            graphics.Save();
            graphics.Dispose();
            bitmap.MakeTransparent(System.Drawing.Color.Transparent);
            return bitmap;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImageSource BitmapToImageSource(System.Drawing.Bitmap bitmap) {
            if (bitmap == null) {
                return null;
            }

            // GetHbitmap makes a new GDI bitmap that the caller owns. It is released with
            // DeleteObject once the WPF source exists, and a failed release throws Win32Exception
            // carrying the last Win32 error.
            IntPtr hBitmap = bitmap.GetHbitmap();
            ImageSource source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            if (!DeleteObject(hBitmap)) {
                throw new Win32Exception();
            }

            return source;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BitmapSource BitmapToBitmapSource(System.Drawing.Bitmap bitmap) {
            BitmapSource source = null;
            if (bitmap == null) {
                return source;
            }

            // The finally block releases the handle even when the conversion throws. The outer
            // catch swallows every error, so the caller gets null instead of an exception, and the
            // DeleteObject result is ignored.
            try {
                IntPtr hBitmap = bitmap.GetHbitmap();
                try {
                    source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                } finally {
                    DeleteObject(hBitmap);
                }
            } catch {
            }

            return source;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Drawing.Bitmap LoadIconFromFile(string path, bool useExtractor = true) {
            // A missing file returns null. When useExtractor is true the extractor path is used;
            // false takes the file's associated icon instead.
            if (!File.Exists(path)) {
                return null;
            }

            System.Drawing.Bitmap bitmap = null;
            if (useExtractor) {
                bitmap = IconExtractor.GetBitmap(IconExtractor.FromString(path));
            } else {
                // ToBitmap yields a separate Bitmap, so the using block can dispose the associated
                // Icon while the bitmap is still returned.
                using (Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(path)) {
                    bitmap = icon.ToBitmap();
                }
            }

            return bitmap;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Windows.Media.ImageSource IconToImageSource(Icon icon) {
            // Builds the source straight from the icon handle with no intermediate bitmap, and the
            // icon stays owned by the caller. A null icon throws NullReferenceException when
            // Handle is read.
            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(icon.Handle, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Windows.Media.ImageSource IconToImageSourceViaBitmap(Icon icon) {
            // The Bitmap can be disposed right after GetHbitmap because the HBITMAP is a separate
            // GDI object. That handle is then released with DeleteObject, and a failed release
            // throws Win32Exception.
            System.Drawing.Bitmap bitmap = icon.ToBitmap();
            IntPtr hBitmap = bitmap.GetHbitmap();
            bitmap.Dispose();
            System.Windows.Media.ImageSource source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            if (!DeleteObject(hBitmap)) {
                throw new Win32Exception();
            }

            return source;
        }
    }
}
