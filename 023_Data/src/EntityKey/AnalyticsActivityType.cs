namespace Data.EntityKey
{
    /// <summary>
    /// Unknown is the default value, 0.
    /// </summary>
    public enum AnalyticsActivityType
    {
        Unknown,
        AnalyticsActivity,
        AnalyticsActivityEmail,
        AnalyticsActivityPhone,
        AnalyticsActivityOther
    }
}
