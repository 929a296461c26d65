namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// Filters timeline rows by their localized direction text, chosen from the directions present.
    /// </summary>
    public class TimelineDirectionSearchField : MultiSelectSearchField<string>
    {
        public TimelineDirectionSearchField(int index, string name, string title)
            : base(index, name, title)
        {
        }
    }
}
