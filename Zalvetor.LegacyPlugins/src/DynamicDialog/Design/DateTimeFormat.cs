namespace Zalvetor.LegacyPlugins.DynamicDialog.Design
{
    /// <summary>
    /// Chooses how a date field is displayed: long date, short date or time only.
    /// </summary>
    public enum DateTimeFormat
    {
        Long,
        Short,
        Time,
        // The same three formats under the names the dialog switches on.
        LongDate = Long,
        ShortDate = Short,
        ShortTime = Time
    }
}
