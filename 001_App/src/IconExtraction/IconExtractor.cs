using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using KeyTypes;

namespace IconExtraction
{
    public static class IconExtractor
    {
        /// <summary>
        /// Icon <paramref name="index"/> of an .ico file or icon library; a negative index is a
        /// resource id, as in Windows icon locations. Null when the file holds no such icon.
        /// </summary>
        public static IconEntry LoadFromFile(string file, int index)
        {
            if (!File.Exists(file))
            {
                return null;
            }
            IconCollection icons = new IconCollection();
            icons.LoadFromFile(file);
            if (index < 0)
            {
                return icons.FirstOrDefault(item => item.ResourceId == -index);
            }
            return index < icons.Count ? icons[index] : null;
        }

        public static IconEntry LoadFromSpec(NameAndCode spec)
        {
            return LoadFromFile(spec.Name, spec.Code);
        }

        /// <summary>
        /// An icon file's first icon, or the icon a "file,index" location names.
        /// </summary>
        public static IconEntry FromString(string path)
        {
            if (File.Exists(path))
            {
                return LoadFromFile(path, 0);
            }
            int comma = path.LastIndexOf(',');
            int index;
            if (comma > 0 && int.TryParse(path.Substring(comma + 1).Trim(), out index))
            {
                return LoadFromFile(path.Substring(0, comma).Trim(), index);
            }
            return null;
        }

        /// <summary>
        /// The icon's largest image; null for null.
        /// </summary>
        public static Bitmap GetBitmap(IconEntry entry)
        {
            if (entry == null)
            {
                return null;
            }
            return entry.Select(item => item.GetImage()).OrderByDescending(item => item.Width).FirstOrDefault();
        }

        /// <summary>
        /// The icon's images by width; of two images with one width the later is kept.
        /// </summary>
        public static Dictionary<int, IconImage> GroupByWidth(IconEntry entry)
        {
            Dictionary<int, IconImage> images = new Dictionary<int, IconImage>();
            foreach (IconImage image in entry)
            {
                images[image.GetImage().Width] = image;
            }
            return images;
        }
    }
}
