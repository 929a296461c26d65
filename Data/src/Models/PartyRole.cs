namespace Data.Models
{
    /// <summary>
    /// The values are explicit, so they stay fixed when members are added.
    /// </summary>
    public enum PartyRole
    {
        // Other parts' names for the same members stand among them, placed so that ToString
        // still gives each value its own name.
        Other = General,
        Unknown = General,
        None = General,
        General = 0,
        Callee = To,
        To = 1,
        From = 2,
        Caller = From
    }
}
