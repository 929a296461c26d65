/*
 * Enum search field for event priorities that passes index, name and title unchanged to its base.
 */
using Data.Models.Calendar;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    public class EventPrioritySearchField : EnumSearchField<EventPriority>
    {
        public EventPrioritySearchField(int index, string name, string title) : base(index, name, title)
        {
        }
    }
}
