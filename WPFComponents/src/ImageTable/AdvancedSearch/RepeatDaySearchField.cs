/*
 * Enum search field for repeat days that passes index, name and title unchanged to its base.
 */
using Data.Models.Calendar;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    public class RepeatDaySearchField : EnumSearchField<RepeatDay>
    {
        public RepeatDaySearchField(int index, string name, string title) : base(index, name, title)
        {
        }
    }
}
