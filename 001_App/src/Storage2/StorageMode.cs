namespace Storage2
{
    /// <summary>
    /// 序列化方式. Xml selects the binary serializer.
    /// </summary>
    public enum StorageMode
    {
        Json = 0,
        Xml = 1
    }
}
