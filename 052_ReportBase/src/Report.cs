namespace ReportBase
{
    /// <summary>
    /// Base of the report writers; the report service creates them by their ReportInfoAttribute.
    /// The writing members are those of the report writers' part.
    /// </summary>
    public abstract class Report
    {
        /// <summary>
        /// What the report holds: the project and its groups of items.
        /// </summary>
        public ReportSet.Set Set { get; set; }
    }
}
