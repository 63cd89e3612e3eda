using System.Drawing;

namespace IconExtraction
{
    /// <summary>
    /// One image of an icon.
    /// </summary>
    public class IconImage
    {
        private readonly Bitmap image;

        public IconImage(Bitmap image)
        {
            this.image = image;
        }

        public Bitmap GetImage()
        {
            return this.image;
        }
    }
}
