using System;
using System.Xml;
using Data.Models.LocationModels;

namespace ReportBase.Utils.KML
{
    /// <summary>
    /// A placemark per location that has a position: its name (else its address), description,
    /// time and point.
    /// </summary>
    public class LocationKMLWriter : KMLWriter<Location>
    {
        protected override void WriteItem(XmlWriter writer, Location item)
        {
            if (item == null || !item.IsLocationValid)
            {
                return;
            }
            var position = item.Position.Value;
            var name = item.Name.HasContent ? item.Name.Value : item.PositionAddress.Value;
            DateTimeOffset? time = item.TimeStamp.HasContent && item.TimeStamp.Value != null ? item.TimeStamp.Value.Value : (DateTimeOffset?)null;
            double? elevation = position.Elevation.HasContent ? position.Elevation.Value : (double?)null;
            WritePointPlacemark(writer, name, item.Description.Value, time, item.PositionLatitude.Value, item.PositionLongitude.Value, elevation);
        }
    }
}
