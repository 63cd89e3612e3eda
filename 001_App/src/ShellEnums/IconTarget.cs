namespace ShellEnums
{
    /// <summary>
    /// The kind of shell item an icon is for.
    /// </summary>
    public enum IconTarget
    {
        File,
        Directory,
        Drive
    }
}
