/*
 * Specializes the enum search field for RepeatRule values, passing every constructor argument to
 * the base.
 */
using Data.Models.Calendar;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    public class RepeatRuleSearchField : EnumSearchField<RepeatRule>
    {
        public RepeatRuleSearchField(int index, string name, string title) : base(index, name, title)
        {
        }
    }
}
