/*
 * Multi-select search field over string values for timeline types, adding nothing beyond the base
 * constructor.
 */
namespace WPFComponents.ImageTable.AdvancedSearch
{
    public class TimelineTypeSearchField : MultiSelectSearchField<string>
    {
        public TimelineTypeSearchField(int index, string name, string title) : base(index, name, title)
        {
        }
    }
}
