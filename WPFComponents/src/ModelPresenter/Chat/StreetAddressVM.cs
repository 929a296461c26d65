/*
 * Formats a street address in two layouts from its field view-models, a short one led by the house
 * number and a full comma-joined one. Both skip any field whose instance is null or has no
 * content.
 */
namespace WPFComponents.ModelPresenter.Chat
{
    using System;
    using Data.Models;
    using System.Text;
    using System.Linq;
    using Logic.DataContent;

    public class StreetAddressVM : ModelVM
    {
        public StreetAddressVM(Model model)
            : base(model)
        {
        }

        public string ShortAddress
        {
            get
            {
                var houseNumberVm = this.Fields["HouseNumber"];
                var houseNumber = (int?)houseNumberVm.OriginalValue;

                StringBuilder sb = new StringBuilder();
                // A house number of zero counts as absent. For example, 12, "Main St" and
                // "Springfield" give "12 Main St, Springfield".
                if (houseNumberVm.Instance.HasContent && houseNumber != 0)
                    sb.AppendFormat("{0} ", houseNumber);

                var parts = (new[] { "Street1", "Street2", "City", "State", "PostalCode", "Country" }
                    .Select(f => Fields[f])).Where(f => f.Instance != null && f.Instance.HasContent);

                if (parts.Any())
                    sb.Append(String.Join(", ", parts.Select(f => f.InstanceValue)));

                return sb.ToString();
            }
        }

        public override string ToString()
        {
            // Unlike ShortAddress, the full form includes Neighborhood, lists HouseNumber after
            // the streets and puts PostalCode before State.
            var parts = (new[]
            {
                "Street1", "Street2", "HouseNumber", "Neighborhood", "City", "PostalCode", "State", "Country"
            }.Select(f => Fields[f])).Where(f => f.Instance != null && f.Instance.HasContent);

            return String.Join(", ", parts.Select(f => f.InstanceValue));
        }
    }
}
