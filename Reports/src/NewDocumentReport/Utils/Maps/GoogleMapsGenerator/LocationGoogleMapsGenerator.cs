/*
 * Turns Location items into markers at their position's coordinate, named by the location's own
 * name when it has content and otherwise by a localized label with a number. A location without a
 * position yields null, which the base class skips.
 */
using Common.Resources;
using Data.Models.LocationModels;

namespace Reports.NewDocumentReport.Utils.Maps.GoogleMapsGenerator
{
    public class LocationGoogleMapsGenerator : GoogleMapsGenerator<Location>
    {
        protected override MapLocation GetMapLocation(Location item, int idx)
        {
            var coordinate = item.Position.Value;
            if (coordinate != null)
            {
                return new MapLocation(coordinate.Longitude.Value, coordinate.Latitude.Value,
                                        GetName(item, idx), GetExtra(item));
            }
            return null;
        }

        /// <summary>
        /// Always empty, so Location markers carry no extra HTML.
        /// </summary>
        private string GetExtra(Location item)
        {
            return "";
        }

        private string GetInfo(string name, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }
            return string.Format("<div class=\"info-item\"><span class=\"key\">{0}:</span>{1}</div>", name, value);
        }

        private string GetName(Location item, int idx)
        {
            if (item.Name.HasContent)
            {
                return item.Name.Value;
            }
            return string.Format("{0} #{1}", ResourceService.GetString(@"DataModelsLocationSingular"), idx + 1);
        }
    }
}
