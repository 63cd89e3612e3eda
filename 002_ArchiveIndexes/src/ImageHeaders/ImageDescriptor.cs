namespace ImageHeaders
{
    /// <summary>
    /// The compression field of a BITMAPINFOHEADER.
    /// </summary>
    public enum ImageDescriptor : uint
    {
        Rgb = 0,
        Rle8 = 1,
        Rle4 = 2,
        Bitfields = 3,
        Jpeg = 4,
        Png = 5
    }
}
