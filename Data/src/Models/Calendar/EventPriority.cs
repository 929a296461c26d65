namespace Data.Models.Calendar
{
    /// <summary>
    /// Specifies the priority for this instance. Possible values are 0 (undefined), 1 (low), 2 (normal), or 3 (high).
    /// </summary>
    public enum EventPriority
    {
        /// <summary>
        /// 0 means undefined, as noted above.
        /// </summary>
        Unknown,
        Low,
        Normal,
        High,
        None = Unknown
    }
}
