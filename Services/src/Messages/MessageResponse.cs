namespace Services.Messages
{
    /// <summary>
    /// The answer given to a message. Unknown (also None) when no one answered it.
    /// </summary>
    public enum MessageResponse
    {
        Unknown = 0,
        None = Unknown,
        Ok,
        Cancel,
        Yes,
        No,
        Abort,
        Retry,
        Ignore,
        OK = Ok
    }
}
