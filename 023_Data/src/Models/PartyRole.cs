namespace Data.Models
{
    /// <summary>
    /// The values are explicit, so they stay fixed when members are added.
    /// </summary>
    public enum PartyRole
    {
        General = 0,
        To = 1,
        From = 2
    }
}
