using System.Collections.Generic;
using System.Drawing;
using System.IO;
using IconFiles;

namespace IconExtraction
{
    /// <summary>
    /// One icon: its images, a name, the tag a library stores it under and the key a store looks
    /// it up by. The tag falls back to the name, the key to the tag. Its .ico form is read and
    /// written by IconFiles.IconFile.
    /// </summary>
    public class IconEntry : List<IconImage>
    {
        private readonly string name;
        private string tag;
        private string key;

        // The numeric resource id the icon had in an NE library (0 when it had a name or none).
        internal int ResourceId;

        public IconEntry(string name)
        {
            this.name = name;
        }

        public void AddTag(string tag)
        {
            this.tag = tag;
        }

        public string GetTag()
        {
            return this.tag ?? this.name;
        }

        public void SetKey(string key)
        {
            this.key = key;
        }

        public string GetKey()
        {
            return this.key ?? this.GetTag();
        }

        public void AddImage(Bitmap bitmap)
        {
            this.Add(new IconImage(bitmap));
        }

        /// <summary>
        /// Loads the images of an .ico file.
        /// </summary>
        public void Read(string file)
        {
            this.Load(new IconFile(file));
        }

        /// <summary>
        /// Loads the images of the .ico bytes the stream holds from its start.
        /// </summary>
        public void SetIconData(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            this.Load(new IconFile(stream));
        }

        public void Save(string file)
        {
            this.ToIconFile(null).Save(file);
        }

        public Icon ToIcon()
        {
            MemoryStream stream = new MemoryStream();
            this.ToIconFile(null).Save(stream);
            stream.Position = 0;
            return new Icon(stream);
        }

        /// <summary>
        /// Adds this icon's images to the .ico (a new one when null).
        /// </summary>
        internal IconFile ToIconFile(IconFile file)
        {
            file = file ?? new IconFile();
            foreach (IconImage image in this)
            {
                Bitmap bitmap = image.GetImage();
                file.AddImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            }
            return file;
        }

        private void Load(IconFile file)
        {
            this.Clear();
            for (int i = 0; i < file.GetImageCount(); i++)
            {
                // IconFile decodes DIB and PNG images; an image it cannot decode is left out.
                Bitmap bitmap = file.GetImage(i);
                if (bitmap != null)
                {
                    this.AddImage(bitmap);
                }
            }
        }
    }
}
