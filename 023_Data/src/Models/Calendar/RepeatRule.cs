namespace Data.Models.Calendar
{
    /// <summary>
    /// None is 0, meaning the event does not repeat.
    /// </summary>
    public enum RepeatRule
    {
        None,
        Daily,
        Weekly,
        Monthly,
        Yearly
    }
}
