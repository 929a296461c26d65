/*
 * Specializes the enum search field for MailPriority values, passing every constructor argument to
 * the base.
 */
using System.Net.Mail;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    public class MailPrioritySearchField:EnumSearchField<MailPriority>
    {
        public MailPrioritySearchField(int index, string name, string title) : base(index, name, title)
        {
        }
    }
}
