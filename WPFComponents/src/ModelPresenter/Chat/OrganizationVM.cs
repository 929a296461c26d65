/*
 * Formats an organization as its Name, followed by the Position in parentheses when that field has
 * content.
 */
namespace WPFComponents.ModelPresenter.Chat
{
    using System;
    using Data.Models;

    public class OrganizationVM : ModelVM
    {
        public OrganizationVM(Model model)
            : base(model)
        {
        }

        public override string ToString()
        {
            // A null Name gives an empty string, so a Position is never shown on its own.
            if (this.Fields["Name"].InstanceValue == null)
            {
                return String.Empty;
            }

            var name = this.Fields["Name"].InstanceValue.ToString();
            if (this.Fields["Position"].Instance != null && this.Fields["Position"].Instance.HasContent)
            {
                var position = this.Fields["Position"].InstanceValue.ToString();
                return string.Format("{0} ({1})", name, position);
            }
            return name;
        }
    }
}
