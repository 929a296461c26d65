using Data;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// Filters files by the direction of the events they were attached to.
    /// </summary>
    public class EventDirectionSearchField : EnumSearchField<EventDirection>
    {
        public EventDirectionSearchField(int index, string name, string title)
            : base(index, name, title)
        {
        }
    }
}
