/*
 * Produces icon bitmaps for an IconInfo from one of three sources: a file stored under the
 * application data folder and named by the icon's Id, a path string, or a colour used to tint a
 * base icon. LoadIconOrDefault tries the stored file first when the icon asks for it, then falls
 * back to LoadIcon, which prefers IconPath over IconColor. LoadBitmapFromPath depends on
 * ParseIconLocation to split a path into a file name and an index. VipEffect is separate: it
 * compares a stored entry for a folder against the shell's icon reference.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using Strings2;
using AppStorage;
using Icons;
using Icons2;
using Imaging;
using KeyTypes;
using ShellEnums;
using AppDataStorage;
using IconExtraction;

namespace IconSources
{
    public class IconProvider
    {
        #region Bitmap转ImageSource
        /// <summary>
        /// Bitmap转ImageSource
        /// </summary>
        public static System.Windows.Media.ImageSource LoadIconSource(IconInfo icon)
        {
            // No base icon is passed, so a colour-only icon is tinted from the shell default icon.
            // A null from LoadIcon is handed on to the converter unchanged.
            return ShellIcons2.BitmapToImageSource(LoadIcon(icon, null));
        }

        public static System.Drawing.Bitmap GetLocalIcon(IconInfo icon)
        {
            Bitmap bitmap = null;
            if (icon == null) return null;
            // The path is the data folder, then a subfolder name from the string table, then the
            // icon Id. A missing file yields null rather than an exception.
            var filepath = Path.Combine(AppPaths.DataFolder, StringTable.GetString(5286), icon.Id);
            if (File.Exists(filepath))
                bitmap = new Bitmap(filepath);
            return bitmap;
        }

        public static Bitmap LoadIconOrDefault(IconInfo icon, Bitmap baseIcon)
        {
            Bitmap ret = null;
            // The stored file is tried only when the icon reports that it should be. A null from
            // that lookup falls through to LoadIcon.
            if (icon.ShouldCheckIconExtension())
                ret = GetLocalIcon(icon);
            if (ret == null)
                ret = LoadIcon(icon, baseIcon);
            return ret;
        }

        public static Bitmap LoadIcon(IconInfo icon, Bitmap baseIcon)
        {
            Bitmap bitmap = null;
            if (icon == null) return bitmap;
            // IconPath takes precedence: when it is set, IconColor is ignored, even if loading
            // from the path returns null.
            if (!string.IsNullOrEmpty(icon.IconPath))
            {
                bitmap = LoadBitmapFromPath(icon.IconPath);
            }
            else if (!string.IsNullOrEmpty(icon.IconColor))
            {
                // ColorTranslator.FromHtml accepts hex or named colours. A result equal to
                // Color.Transparent means no icon at all, so null is returned before any base icon
                // is touched.
                Color col = ColorTranslator.FromHtml(icon.IconColor);
                if (col == Color.Transparent)
                {
                    return null;
                }
                if (baseIcon == null)
                {
                    baseIcon = ShellIcons2.DefaultIcon;
                }
                bitmap = ImageFilters.ToneBitmap(baseIcon, col);
            }


            return bitmap;
        }
        #endregion


        /// <summary>
        /// 检查打开方式是否改变
        /// </summary>
        public static bool VipEffect(List<string> folderPaths, IconTarget shellType = IconTarget.Directory)
        {
            // Only the first folder path is consulted, so the list must contain at least one
            // element.
            NameAndCode defapp1 = ProfileStore.ReadNativeEntry(folderPaths[0]);

            NameAndCode? defappvip = ShellIcons2.FindShellIconRef(shellType);

            // Returns true when the stored entry for the folder differs from the shell's reference
            // for the given target type.
            return !defapp1.Equals(defappvip);
        }

        #region Bitmap转
        /// <summary>
        /// 快捷方式
        /// </summary>
        /// <param name="path">exepath,index</param>
        /// <returns></returns>
        public static Bitmap LoadBitmapFromPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            // The extension is lowercased before being compared with the string-table value, so
            // case differences do not matter. Matching files go directly to the shell loader.
            if (System.IO.Path.GetExtension(path).ToLower() == StringTable.GetString(5300))
            {
                return ShellIcons2.LoadIconFromFile(path, true);
            } 

            // Any other path is treated as a file-plus-index location. Null here means it could
            // not be resolved.
            NameAndCode? location = ParseIconLocation(path);
            if (location.HasValue)
            {
                var img = IconExtractor.LoadFromFile(location.Value.Name, location.Value.Code);
                if (img == null) return null;
                
                return IconExtractor.GetBitmap(img);
            }

            return null;
        }

        public static NameAndCode? ParseIconLocation(string path)
        {
            // LastIndexOf splits only at the final separator. For A<sep>B<sep>7, the name is
            // A<sep>B and the index is 7.
            var separatorIndex = path.LastIndexOf(StringTable.GetString(5312));
            if (separatorIndex != -1)
            {
                int index;
                // If the text after the separator is not an integer, null is returned, even when
                // the whole path names an existing file.
                bool isInt = int.TryParse(path.Substring(separatorIndex + 1, path.Length - separatorIndex - 1),
                    out index);

                // The name is trimmed, but in this branch its file is not checked for existence.
                var exepath = path.Substring(0, separatorIndex).Trim();
                if (isInt)
                {
                    return new NameAndCode()
                    {
                        Name = exepath,
                        Code = index
                    };
                }
            }
            else
            {
                // Without a separator, the path counts only if the file exists, and it then uses
                // index 0.
                if (File.Exists(path))
                {
                    return new NameAndCode()
                    {
                        Name = path,
                        Code = 0
                    };
                }
            }
            return null;
        }

        #endregion
    }
}
