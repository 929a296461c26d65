namespace Data
{
    /// <summary>
    /// Outgoing is 0, the default. Unknown comes last, unlike TimeLineDirections.
    /// </summary>
    public enum EventDirection
    {
        Outgoing,
        Incoming,
        Unknown
    };
}
