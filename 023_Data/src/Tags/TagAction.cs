namespace Data.Tags
{
    /// <summary>
    /// Whether a tag is being added to or removed from files.
    /// </summary>
    public enum TagAction
    {
        Add,
        Remove
    }
}
