/*
 * Builds Windows icons from an icon file, a picture file or a list of pictures, and converts,
 * merges and splits icon collections. The single-entry builders pass every frame through
 * ToOverlayImage, which shrinks the picture into the lower-left quarter of a transparent square,
 * then add the frames to an IconEntry that can be turned into an Icon. The collection methods load
 * entries, give them tags and save them in a format chosen from the target file's extension, or
 * write each entry out as its own .ico file. The directory methods check that the folder exists,
 * use the folder name as the default output name and pass the matching files to the list-based
 * method.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using IconCacheApp;
using IconExtraction;
using OverlayKinds;
namespace IconKit
{
    /// <summary>
    /// 提供多种格式图标处理相关的实用工具方法
    /// 支持Icon文件读取、图片转图标、图标合并等功能
    /// </summary>
    public class IconFactory
    {
        /// <summary>
        /// 从Icon文件中读取指定大小的图标
        /// </summary>
        private static List<IconImage> ReadImages(string file, List<int> sizes = null)
        {
            // A missing file gives an empty list, so callers get an entry with no frames instead
            // of an exception.
            List<IconImage> list = new List<IconImage>();
            if (!File.Exists(file))
                return list;

            IconEntry entry = new IconEntry("0x2260");
            entry.Read(file);

            list = new List<IconImage>();
            // Images are keyed by pixel width, so each width yields at most one frame and the
            // lookups below go by width.
            var imagesByWidth = IconExtractor.GroupByWidth(entry);
            // Null or empty sizes means every width found is returned, in the dictionary's
            // enumeration order.
            if (sizes == null || sizes.Count==0)
            {
                list = imagesByWidth.Select(item => item.Value).ToList();
            }
            else
            {
                // The result follows the order of sizes, and widths the file lacks are skipped
                // without error; sizes {256,48,32,16} on a file holding only 48 and 16 gives
                // [48,16].
                foreach (var item in sizes)
                {
                    if (imagesByWidth.Keys.Contains(item))
                        list.Add(imagesByWidth[item]);
                }
            }
            return list;
        }

        /// <summary>
        /// 读取Icon文件并生成带叠加图层的图标
        /// </summary>
        public static Icon FileToIcon(String fileName, OverlayIconKind kind)
        {
            return BuildIconFile(fileName, kind).ToIcon();
        }

        public static IconEntry BuildIconFile(String fileName, OverlayIconKind kind)
        {
            // Frames come back largest first and this entry is not sorted afterwards, unlike the
            // entries built from pictures.
            List<int> sizes = new List<int>() { 256, 48, 32, 16 };

            var icons = ReadImages(fileName, sizes);
            // The overlay kind only picks the entry name through IconCache; ToOverlayImage draws
            // the same way for every kind.
            var entry = new IconEntry(IconCache.GetIconName(kind));
            foreach (var icon in icons)
            {
                var bitmap = ToOverlayImage(icon.GetImage());
                entry.AddImage(bitmap);
            }

            return entry;
        }

        public static IconEntry BuildIconFileFromImage(String picName, OverlayIconKind kind)
        {
            // Each size makes a square copy whatever the aspect ratio, so a 200x100 picture is
            // stretched to 256x256, 48x48, 32x32 and 16x16.
            var bitmap = new Bitmap(picName);
            //resize drawing size
            var sizes = new List<int>();
            sizes.Add(256);
            sizes.Add(48);
            sizes.Add(32);
            sizes.Add(16);

            var bitmaps = new List<Bitmap>();
            foreach (var size in sizes)
            {
                bitmaps.Add(new Bitmap(bitmap, new Size(size, size)));
            }
            // The source is released only after all four resized copies have been drawn from it.
            bitmap.Dispose();

            var  entry = new IconEntry(IconCache.GetIconName(kind));
            foreach (var mBitmap in bitmaps)
            {
                var newBitmap = ToOverlayImage(mBitmap);
                entry.AddImage(newBitmap);
                // The resized frame can be freed because ToOverlayImage has already drawn it into
                // a new bitmap, which the entry now holds.
                mBitmap.Dispose();
            }
            // Sorting ascending by width puts the 16-pixel frame first and the 256-pixel frame
            // last.
            entry.Sort((a, b) => a.GetImage().Width.CompareTo(b.GetImage().Width));

            return entry;
        }

        public static Icon ImageFileToIcon(String picName, OverlayIconKind kind)
        {
            return BuildIconFileFromImage(picName, kind).ToIcon();
        }

        /// <summary>
        /// Pictures are not resized here; each keeps its own width, capped at 256 by
        /// ToOverlayImage.
        /// </summary>
        public static Icon ImagesToIcon(List<String> pics, int kind)
        {
            var entry = new IconEntry(IconCache.GetIconName((OverlayIconKind)kind));
            // Each bitmap is created on demand inside the loop and freed once its overlay copy is
            // in the entry.
            foreach (var mBitmap in pics.Select(p => new Bitmap(p)))
            {
                var newBitmap = ToOverlayImage(mBitmap);
                entry.AddImage(newBitmap);
                mBitmap.Dispose();
            }
            entry.Sort((a, b) => a.GetImage().Width.CompareTo(b.GetImage().Width));

            return entry.ToIcon();
        }

        /// <summary>
        /// 将原图缩小一半绘制在透明画布的左下角，生成叠加图层
        /// </summary>
        private static Bitmap ToOverlayImage(Bitmap original)
        {
            //原始的宽度有时会变化，添加这段代码保证宽度不超过256
            int rawSize = original.Width;
            // The canvas is square and sized from the width alone; for a 512-wide source the
            // canvas is 256x256 and the picture is drawn into the 128x128 rectangle at (0,128),
            // and for 48 it goes into (0,24,24,24).
            if (rawSize > 256)
                rawSize = 256;

            //Image size and resolution
            int width = rawSize, height = rawSize;
            //Create a bitmap object: this will hold the resulting image.
            //The highest resolution for icon images
            Bitmap overlay = new Bitmap(width, height);
            //Create a graphics element to put on the picture
            Graphics graphicsImage = Graphics.FromImage(overlay);

            //Clear the overlay
            graphicsImage.Clear(Color.Transparent);

            //Draw the line
            using (var brush = new SolidBrush(ColorTranslator.FromHtml("#009DF8")))
            using (var pen = new Pen(brush))
                graphicsImage.DrawLine(pen, new PointF(0, 0), new PointF(0, 1));


            //Draw graphics object on the original background 
            graphicsImage.DrawImage(original, new Rectangle(0, rawSize / 2, rawSize / 2, rawSize / 2));
            graphicsImage.Save();
            graphicsImage.Dispose();
            //Return drawn on the original image
            overlay.MakeTransparent(Color.Transparent);
            // The caller owns the returned bitmap; the input bitmap is left undisposed.
            return overlay;
        }
        /// <summary>
        /// 将图标集文件转换为Icon文件
        /// </summary>
        public static void ConvertToIco(String pic ,String iconName=null)
        {
            // The collection is written as IconV2 to iconName exactly as passed, including when it
            // is null.
            IconCollection ic = new IconCollection();
            ic.LoadFromFile(pic);
            ic.SaveToFile(iconName, CollectionFormat.IconV2);
        }
        /// <summary>
        /// 将整个文件夹中的图片转换为Icon文件
        /// </summary>
        public static void BuildIconFromDirectory(String picDir,String iconName=null)
        {
            if (!Directory.Exists(picDir))
                return;
            // The default name is the last segment of the folder path, so "C:\pics\arrows" becomes
            // "arrows"; only *.png files directly in the folder are used.
            if (String.IsNullOrEmpty(iconName))
                iconName = Path.GetFileName(picDir);
            SaveImagesAsIcon(Directory.GetFiles(picDir,"*.png").ToList(), iconName,"");
        }

        /// <summary>
        /// 将多张图片合并保存为一个Icon文件
        /// </summary>
        public static void SaveImagesAsIcon(IEnumerable<String> pics, String iconName, string strTag="" )
        {
            // The same string serves as the entry name and as its tag.
            IconEntry entry = new IconEntry(strTag);
            entry.AddTag(strTag);
            foreach (var pic in pics)
            {
                if (File.Exists(pic))
                {
                    // Copying the image lets the using block release the source file, which a
                    // Bitmap loaded from a file keeps open.
                    using (Bitmap bitmap = new Bitmap(pic))
                        entry.AddImage(new Bitmap(bitmap));
                }
            }
            if (String.IsNullOrEmpty(iconName))
                iconName = "icon.ico";
            var dir = Path.GetDirectoryName(iconName);
            // A bare file name has no directory part, so nothing is created in that case.
            if(!String.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            entry.Save(iconName);
        }

        /// <summary>
        /// 合并文件夹中的图标文件
        /// </summary>
        public static void MergeIconSetsFromDirectory(String picDir,String exeName=null,String searchPattern="*.icl")
        {
            if (!Directory.Exists(picDir))
                return;
            if (String.IsNullOrEmpty(exeName))
                exeName = Path.GetFileName(picDir);
            MergeIconSets(Directory.GetFiles(picDir, searchPattern), exeName);
        }

        public static void MergeIconSets(string[] iconlist, string exeName)
        {
            List<IconCollection> collections = new List<IconCollection>();
            foreach (var icon in iconlist)
            {
                if (File.Exists(icon))
                {
                    IconCollection collection = new IconCollection();
                    collection.LoadFromFile(icon);
                    collections.Add(collection);
                }
            }
            IconCollection iconTotal = new IconCollection();
            // Tags run on across all collections; with two files holding 3 and 2 entries, the
            // entries are tagged 1 through 5 in load order.
            int i = 1;
            foreach (var collection in collections)
            {
                foreach (var item in collection)
                {
                    item.AddTag(i.ToString());
                    i ++;
                }
                iconTotal.AddRange(collection);
            }
            if (String.IsNullOrEmpty(exeName))
                exeName = "data.ico";
            // The extension is compared case-insensitively, and a missing or unknown one falls
            // back to IconV2; a folder-named default such as "arrows" has no extension and is
            // written as IconV2.
            var exType = Path.GetExtension(exeName);
            var iconType = CollectionFormat.IconV2;
            if (exType.ToLower().Equals(".ico"))
                iconType = CollectionFormat.IconV2;
            else if (exType.ToLower().Equals(".exe"))
                iconType = CollectionFormat.Exe;
            else if (exType.ToLower().Equals(".bat"))
                iconType = CollectionFormat.Bat;
            else if (exType.ToLower().Equals(".icl"))
                iconType = CollectionFormat.Icl;

            iconTotal.SaveToFile(exeName, iconType);
        }

        public static void ConvertDirectoryToIconSet(String picDir, String exeName = null)
        {
            if (!Directory.Exists(picDir))
                return;
            if (String.IsNullOrEmpty(exeName))
                exeName = Path.GetFileName(picDir);
            // Passing no name map leaves each entry named after its file name without extension.
            ConvertFilesToIconSet(Directory.GetFiles(picDir, "*.ico"), exeName, null);
        }

        public static void ConvertFilesToIconSet(string[] iconlist, string exeName, Dictionary<string,string> nameDic=null)
        {
            IconCollection collection = new IconCollection();
            foreach (var icon in iconlist)
            {
                // A name map keyed by the bare file name renames the entry; "open.ico" with
                // {"open":"folder_open"} is named and tagged folder_open.
                var name = Path.GetFileNameWithoutExtension(icon);
                if (nameDic != null && nameDic.Keys.Contains(name))
                {
                    name = nameDic[name];
                }
                IconEntry entry = new IconEntry(name);
                entry.Read(icon);
                entry.AddTag(name);
                collection.Add(entry);
            }
            if (String.IsNullOrEmpty(exeName))
                exeName = "data.ico";
            // The same extension-to-format rule as in MergeIconSets.
            var exType = Path.GetExtension(exeName);
            var iconType = CollectionFormat.IconV2;
            if (exType.ToLower().Equals(".ico"))
                iconType = CollectionFormat.IconV2;
            else if (exType.ToLower().Equals(".exe"))
                iconType = CollectionFormat.Exe;
            else if (exType.ToLower().Equals(".bat"))
                iconType = CollectionFormat.Bat;
            else if (exType.ToLower().Equals(".icl"))
                iconType = CollectionFormat.Icl;

            collection.SaveToFile(exeName, iconType);
        }

        public static void ExtractIconSet(String src, String target, Dictionary<string, string> nameDic = null)
        {
            if (!File.Exists(src))
                return;
            if (!Directory.Exists(target))
                Directory.CreateDirectory(target);
            IconCollection collection = new IconCollection();
            collection.LoadFromFile(src);
            foreach (var item in collection)
            {
                // Each entry's tag becomes its file name, so entries that share a tag write to the
                // same path and the last one wins.
                var name = item.GetTag();
                if (nameDic != null && nameDic.Keys.Contains(name))
                {
                    name = nameDic[name];
                }
                item.Save(Path.Combine(target, name + ".ico"));
            }
        }
    }
}
