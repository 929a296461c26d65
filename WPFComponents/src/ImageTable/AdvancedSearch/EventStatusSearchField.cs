/*
 * Enum search field for event statuses that passes index, name and title unchanged to its base.
 */
using Data.Models.Calendar;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    public class EventStatusSearchField : EnumSearchField<EventStatus>
    {
        public EventStatusSearchField(int index, string name, string title) : base(index, name, title)
        {
        }
    }
}
