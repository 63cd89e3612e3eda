namespace OverlayKinds
{
    /// <summary>
    /// The overlay badges; IconFactory.ImagesToIcon takes one as its int value.
    /// </summary>
    public enum OverlayIconKind
    {
        Ok,
        Warning,
        Error,
        Information,
        Question
    }
}
