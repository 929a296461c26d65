namespace Data.Models
{

    /// <summary>
    /// Default is 0, the value when no status is set.
    /// </summary>
    public enum MessageStatus
    {
        // Other parts' names for the same members stand among them, placed so that ToString
        // still gives each value its own name.
        None = Default,
        NotSet = Default,
        Default = 0,
        Sent,
        Unsent,
        Read,
        Unread,
        Draft,
        Received,
        Sending,
        SendFailed
    }
}
