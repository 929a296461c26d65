/*
 * Lets a category give its name and supply an element to place after its header. The GPS category
 * gathers coordinates, locations and journey waypoints from the report's set and builds a heat map
 * from all their positions. It then renders the map into the report's resources folder and returns
 * a centered grid that holds the picture.
 */
using System;
using System.IO;
using System.Linq;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Utils.Maps;
using Data.Models.LocationModels;

namespace Reports.NewDocumentReport.Structure.Utils {
    public abstract class ModelCategory {

        public abstract String Name { get; }

        public abstract IElement GetAfterHeaderContent(StructureDocumentReport report);
    }

    public class GPSModelCategory : ModelCategory {
        public override string Name {
            get { return "GPS"; }
        }

        public override IElement GetAfterHeaderContent(StructureDocumentReport report) {
            var coordinates = report.Set.Get(typeof(Coordinate)).Cast<Coordinate>();
            var locations = report.Set.Get(typeof(Location)).Cast<Location>();
            var journeys = report.Set.Get(typeof(Journey)).Cast<Journey>();

            var allLocations = locations.Concat(journeys.SelectMany(i => i.WayPoints));

            // A location or waypoint without a position gives null, which HeatMap leaves out.
            var allcoordinates = coordinates.Concat(allLocations.Select(i => i.Position.Value));

            var hMap = new HeatMap(allcoordinates);

            // The map is rendered to an absolute path under the report's target folder. The
            // returned ImageSrc keeps both that absolute path and the path relative to the folder,
            // at 900 by 450.
            var mapPath = Path.Combine(Path.Combine(report.TargetPath, "resources"), "heatmap.png");
            hMap.ToBitmap(mapPath);

            var relativemapPath = Path.Combine("resources", "heatmap.png");

            return new Grid(new ColumnDefs(0) { Aligns = new String[] { "C" } }, new Row(new ImageSrc(relativemapPath, mapPath, 900, 450)));
        }
    }
}
