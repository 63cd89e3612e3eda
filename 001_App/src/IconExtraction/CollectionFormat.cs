namespace IconExtraction
{
    /// <summary>
    /// The file forms of an icon library.
    /// </summary>
    public enum CollectionFormat
    {
        // One .ico holding the images of every icon.
        IconV2,
        // NE resource module, as a library (.icl) or a program (.exe).
        Icl,
        Exe,
        // The store's text form: each icon's key and its .ico bytes.
        Xml,
        // Written in the Xml text form.
        Bat
    }
}
