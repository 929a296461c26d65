namespace Data.EntityKey
{
    /// <summary>
    /// Unknown is the default value, 0.
    /// </summary>
    public enum AnalyticsActivityType
    {
        // Other parts' names for the same members stand among them, placed so that ToString
        // still gives each value its own name.
        Unknown,
        AnalyticsActivity,
        WebHistory = AnalyticsActivity,
        Emails = AnalyticsActivityEmail,
        AnalyticsActivityEmail = 2,
        MessagesAndCalls = AnalyticsActivityPhone,
        AnalyticsActivityPhone = 3,
        AnalyticsActivityOther,
        Other = AnalyticsActivityOther
    }
}
