using System.Linq;
using Data.Models.LocationModels;
using WPFComponents.ModelPresenter;

namespace WPFComponents.WPFGrid.Rules
{
    /// <summary>
    /// Shows the map address column of a location table once some location of it has an address.
    /// Run returns whether one has.
    /// </summary>
    public class MapAddressModelColumnRule : ModelColumnRule
    {
        public const string AddressColumnName = "PositionAddress";

        protected override bool CheckInternal()
        {
            bool hasAddress = TableData.Data.OfType<ModelVM>()
                .Select(row => row.Data as ILocation)
                .Any(location => location != null && location.PositionAddress != null
                                 && !string.IsNullOrWhiteSpace(location.PositionAddress.Value));

            if (hasAddress)
            {
                foreach (var column in TableData.Columns.Where(c => c.Name == AddressColumnName))
                {
                    column.IsVisible = true;
                }
            }
            return hasAddress;
        }
    }
}
