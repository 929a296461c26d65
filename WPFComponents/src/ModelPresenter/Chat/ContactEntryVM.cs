/*
 * Formats a contact entry as text from its Domain, optional Category and Value fields, with the
 * value in single quotes.
 */
namespace WPFComponents.ModelPresenter.Chat
{
    using Data.Models;
    using Logic.DataContent;

    public class ContactEntryVM : ModelVM
    {
        public ContactEntryVM(Model model)
            : base(model)
        {
        }

        public override string ToString()
        {
            var domain = this.Fields["Domain"].InstanceValue;
            var value = this.Fields["Value"].InstanceValue;
            // With a category the result reads "Domain (Category) 'Value'"; without one it reads
            // "Domain 'Value'".
            if (this.Fields["Category"].Instance.HasContent)
            {
                var category = this.Fields["Category"].InstanceValue;
                return string.Format("{0} ({1}) '{2}'", domain, category, value);
            }
            return string.Format("{0} '{1}'", domain, value);
        }
    }
}
