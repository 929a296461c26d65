namespace Data.Models.Calendar
{
    /// <summary>
    /// None is 0, meaning the event does not repeat.
    /// </summary>
    public enum RepeatRule
    {
        // Other parts' names for the same members stand among them, placed so that ToString
        // still gives each value its own name.
        None,
        Daily,
        Day = Daily,
        Week = Weekly,
        Weekly = 2,
        Month = Monthly,
        Monthly = 3,
        Yearly,
        Year = Yearly
    }
}
