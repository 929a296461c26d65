/*
 * Formats a party as one line: a role prefix when the role is known, then the identifier and name,
 * then the status in parentheses when the status is known.
 */
namespace WPFComponents.ModelPresenter.Chat
{
    using Data.Models;
    using System.Text;
    using Logic.DataContent;

    public class PartyVM : ModelVM
    {
        public PartyVM(Model model)
            : base(model)
        {
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            var party = (Party)this.Data;
            var identifier = Fields["Identifier"].InstanceValue;
            var name = Fields["Name"].InstanceValue;
            var role = party.Role.Value;
            if (role == PartyRole.Unknown)
            {
                sb.AppendFormat("{0} {1}", identifier, name);
            }
            else
            {
                // For example, role From with an identifier and a name gives "From: <identifier>
                // <name>". An Unknown role drops both the prefix and the colon.
                sb.AppendFormat("{0}: {1} {2}", party.Role.Value, identifier, name);
            }

            var status = party.Status.Value;
            if (status != PartyStatus.Unknown)
            {
                sb.AppendFormat(" ({0})", party.Status.Value);
            }
            return sb.ToString();
        }
    }
}
