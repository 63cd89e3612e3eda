namespace ResourceGroups
{
    /// <summary>
    /// Resource type ids (the low byte of an NE TYPEINFO type id).
    /// </summary>
    internal enum RecordKind
    {
        Icon = 3,
        GroupIcon = 14
    }
}
