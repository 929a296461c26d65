/*
 * Feeds the map generator one marker per coordinate, named by a localized singular label plus the
 * base's 1-based index, with no extra HTML.
 */
using Common.Resources;
using Data.Models.LocationModels;

namespace Reports.NewDocumentReport.Utils.Maps.GoogleMapsGenerator
{
    public class CoordinateGoogleMapsGenerator : GoogleMapsGenerator<Coordinate>
    {
        protected override MapLocation GetMapLocation(Coordinate item, int idx)
        {
            return new MapLocation(item.Longitude.Value, item.Latitude.Value, string.Format("{0} #{1}",
                                                ResourceService.GetString(@"DataModelsCoordinateSingular"), idx), "");
        }
    }
}
