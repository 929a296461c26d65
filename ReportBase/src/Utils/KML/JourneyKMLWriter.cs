using System;
using System.Linq;
using System.Xml;
using Data.Models.LocationModels;

namespace ReportBase.Utils.KML
{
    /// <summary>
    /// A line per journey through its waypoints that have a position, in order, named after the
    /// journey and timed at its start; a journey without such waypoints is left out.
    /// </summary>
    public class JourneyKMLWriter : KMLWriter<Journey>
    {
        protected override void WriteItem(XmlWriter writer, Journey item)
        {
            if (item == null)
            {
                return;
            }
            var points = item.WayPoints.Where(w => w.IsLocationValid)
                             .Select(w => Tuple.Create(w.PositionLatitude.Value, w.PositionLongitude.Value,
                                                        w.Position.Value.Elevation.HasContent ? w.Position.Value.Elevation.Value : (double?)null))
                             .ToList();
            if (points.Count == 0)
            {
                return;
            }
            DateTimeOffset? time = item.StartTime.HasContent && item.StartTime.Value != null ? item.StartTime.Value.Value : (DateTimeOffset?)null;
            WriteLinePlacemark(writer, item.Name.Value, null, time, points);
        }
    }
}
