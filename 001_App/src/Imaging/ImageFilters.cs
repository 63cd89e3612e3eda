using System.Drawing;

namespace Imaging
{
    public static class ImageFilters
    {
        /// <summary>
        /// A copy of the bitmap in the colour's tone: each pixel takes the colour scaled by the
        /// pixel's luminance and keeps its own alpha.
        /// </summary>
        public static Bitmap ToneBitmap(Bitmap source, Color color)
        {
            Bitmap result = new Bitmap(source.Width, source.Height);
            for (int y = 0; y < source.Height; y++)
            {
                for (int x = 0; x < source.Width; x++)
                {
                    Color pixel = source.GetPixel(x, y);
                    double luminance = (0.299 * pixel.R + 0.587 * pixel.G + 0.114 * pixel.B) / 255;
                    result.SetPixel(x, y, Color.FromArgb(pixel.A, (int)(color.R * luminance), (int)(color.G * luminance), (int)(color.B * luminance)));
                }
            }
            return result;
        }
    }
}
