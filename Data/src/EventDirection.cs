namespace Data
{
    /// <summary>
    /// Outgoing is 0, the default. Unknown comes last, unlike TimeLineDirections.
    /// </summary>
    public enum EventDirection
    {
        // Other parts' names for the same members stand among them, placed so that ToString
        // still gives each value its own name.
        Out = Outgoing,
        Outgoing = 0,
        In = Incoming,
        Incoming = 1,
        Undefined = Unknown,
        Unknown = 2,

        /// <summary>
        /// The item the event came from is deleted.
        /// </summary>
        Deleted
    };
}
