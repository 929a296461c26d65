using System.Xml;
using Data.Models.LocationModels;

namespace ReportBase.Utils.KML
{
    /// <summary>
    /// A placemark per coordinate: its comment (else its address) and point.
    /// </summary>
    public class CoordinateKMLWriter : KMLWriter<Coordinate>
    {
        protected override void WriteItem(XmlWriter writer, Coordinate item)
        {
            if (item == null || !item.IsLocationValid)
            {
                return;
            }
            var name = item.Comment.HasContent ? item.Comment.Value : item.PositionAddress.Value;
            double? elevation = item.Elevation.HasContent ? item.Elevation.Value : (double?)null;
            WritePointPlacemark(writer, name, null, null, item.PositionLatitude.Value, item.PositionLongitude.Value, elevation);
        }
    }
}
