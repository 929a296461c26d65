namespace Data.Models
{

    /// <summary>
    /// Default is 0, the value when no status is set.
    /// </summary>
    public enum MessageStatus
    {
        Default,
        Sent,
        Unsent,
        Read,
        Unread
    }
}
