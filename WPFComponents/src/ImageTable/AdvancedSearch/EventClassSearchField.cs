/*
 * Enum search field for event classes that passes index, name and title unchanged to its base.
 */
using Data.Models.Calendar;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    public class EventClassSearchField : EnumSearchField<EventClass>
    {
        public EventClassSearchField(int index, string name, string title) : base(index, name, title)
        {
        }
    }
}
