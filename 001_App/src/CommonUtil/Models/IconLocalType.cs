namespace CommonUtil.Models
{
    /// <summary>
    /// Where generated icons are kept.
    /// </summary>
    public enum IconLocalType
    {
        Cache = 0
    }
}
