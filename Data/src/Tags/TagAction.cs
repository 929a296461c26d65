namespace Data.Tags
{
    /// <summary>
    /// Whether a tag is being added to or removed from files.
    /// </summary>
    public enum TagAction
    {
        // Other parts' names for the same members stand among them, placed so that ToString
        // still gives each value its own name.
        Tag = Add,
        Added = Add,
        Add = 0,
        Untag = Remove,
        Remove = 1,
        Removed = Remove
    }
}
