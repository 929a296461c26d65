namespace Data.Models.Calendar
{
    /// <summary>
    /// Represents the current status of this instance.
    /// </summary>
    public enum EventStatus
    {
        /// <summary>
        /// Unknown is 0, the default. The other statuses follow no particular order.
        /// </summary>
        Unknown,
        Accepted,
        NeedsAction,
        Sent,
        Tentative,
        Confirmed,
        Declined,
        Completed,
        Delegated,
        InProgress,
        WaitingOnInfo,

        // The same states under the names other parts use for them.
        Incomplete = NeedsAction,
        Waiting = WaitingOnInfo
    }
}
