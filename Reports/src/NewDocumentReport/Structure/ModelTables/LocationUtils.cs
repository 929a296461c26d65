/*
 * Builds report links to location data kept as files in a "gps" folder. It can make a map-service
 * link for one coordinate, a link pair that opens a KML file and an HTML map page, or a lone KML
 * link. File names are the lowercased name argument and links use report-relative paths; for
 * example, the name "Trips" gives gps/trips.kml and gps/trips.html. Overloads taking a
 * StructureDocumentReport write each file only if it does not exist yet, so the items from the
 * first call for a name are kept. Overloads taking a target path write the files every time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using Common.Resources;

using Data.Models.LocationModels;

using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Utils.Maps;
using Reports.NewDocumentReport.Utils.Maps.GoogleMapsGenerator;
using Reports.Utils;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    internal static class LocationUtils
	{
        public static IElement GetGoogleMapsLink(Coordinate value, string title = null)
        {
            // Coordinates use invariant culture so the decimal separator is a dot, not a culture
            // comma that would blur into the comma between latitude and longitude.
            string url = string.Format("http://maps.google.com/maps?q={0},{1}",
                value.Latitude.Value.ToString(System.Globalization.CultureInfo.InvariantCulture),
                value.Longitude.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // A null or empty title gives an icon without text.
            return new ExternalReference(
                new IconElement(
                    string.IsNullOrEmpty(title) ? null : new StringElement(title),
                    "google-maps"), url);
        }

        public static IElement GetExternalLocationsLink<TItem, TMapGenerator, TKmlWriter>(IEnumerable<TItem> orderedItems, string name, StructureDocumentReport report)
            where TMapGenerator : GoogleMapsGenerator<TItem>, new()
            where TKmlWriter : ReportBase.Utils.KML.KMLWriter<TItem>, new()
        {
            var safeName = name.ToLower();
            var directory = Path.Combine(report.TargetPath, "gps");
            var kmlPath = Path.Combine(directory, string.Format("{0}.kml", safeName));
            // An existing file for the same lowercased name is reused, so names that differ only
            // in case share files.
            if (File.Exists(kmlPath) == false)
            {
                var kmlWriter = new TKmlWriter();
                kmlWriter.Add(orderedItems);
                kmlWriter.Write(kmlPath, false);
            }

            // kmlPath is reused here to hold the HTML page path.
            kmlPath = Path.Combine(directory, string.Format("{0}.html", safeName));
            if (File.Exists(kmlPath) == false)
            {
                var generator = new TMapGenerator { Name = name };
                generator.AddRange(orderedItems);
                generator.Write(kmlPath);
            }

            // The KML link comes first, then a white underscore as spacer, then the map-page link;
            // GetExternalKMLLink finds the .kml just written and does not write it again.
            return new Stack(
                Stack.OrientationType.Horizontal,
                GetExternalKMLLink<TItem, TKmlWriter>(orderedItems, name, report),
                
                new StringElement("_", Color.White),

                new ExternalReference(
                    new IconElement(new StringElement(ResourceService.GetString("ReportsDocumentReportDocumentReportOpenInGoogleMaps")), "google-maps"),
                    string.Format("gps/{0}.html", safeName), true));
        }

        public static IElement GetExternalLocationsLink<TItem, TMapGenerator, TKmlWriter>(IEnumerable<TItem> orderedItems, string name, string targetPath)
            where TMapGenerator : GoogleMapsGenerator<TItem>, new()
            where TKmlWriter : ReportBase.Utils.KML.KMLWriter<TItem>, new()
        {
            var safeName = name.ToLower();
            var directory = Path.Combine(targetPath, "gps");
            var kmlWriter = new TKmlWriter();
            kmlWriter.Add(orderedItems);
            // Writes unconditionally, replacing any earlier files with the same name.
            kmlWriter.Write(Path.Combine(directory, string.Format("{0}.kml", safeName)), false);
            var generator = new TMapGenerator { Name = name };
            generator.AddRange(orderedItems);
            generator.Write(Path.Combine(directory, string.Format("{0}.html", safeName)));

            return new Stack(
                Stack.OrientationType.Horizontal,

                GetExternalKMLLink<TItem, TKmlWriter>(orderedItems, name, targetPath),

                new StringElement("_", Color.White),

                new ExternalReference(
                    new IconElement(new StringElement(ResourceService.GetString("ReportsDocumentReportDocumentReportOpenInGoogleMaps")), "google-maps"),
                    string.Format("gps/{0}.html", safeName), true));
        }

        public static IElement GetExternalKMLLink<TItem, TKmlWriter>(IEnumerable<TItem> items, string name, StructureDocumentReport report)
            where TKmlWriter : ReportBase.Utils.KML.KMLWriter<TItem>, new()
        {
            var safeName = name.ToLower();

            var directory = Path.Combine(report.TargetPath, "gps");
            var kmlPath = Path.Combine(directory, string.Format("{0}.kml", safeName));
            // Uses the same existence check as GetExternalLocationsLink, so when called after it,
            // this only builds the link.
            if (File.Exists(kmlPath) == false)
            {
                var kmlWriter = new TKmlWriter();
                kmlWriter.Add(items);
                kmlWriter.Write(kmlPath, false);
            }

            return new ExternalReference(
                    new IconElement(new StringElement(ResourceService.GetString("ReportsDocumentReportDocumentReportOpenInGoogleEarth")), "google-earth"),
                    string.Format("gps/{0}.kml", safeName), true);
        }

        public static IElement GetExternalKMLLink<TItem, TKmlWriter>(IEnumerable<TItem> items, string name, string targetPath)
            where TKmlWriter : ReportBase.Utils.KML.KMLWriter<TItem>, new()
        {
            var safeName = name.ToLower();
            var directory = Path.Combine(targetPath, "gps");
            var kmlWriter = new TKmlWriter();
            kmlWriter.Add(items);
            // Always writes the KML file, even when one already exists.
            kmlWriter.Write(Path.Combine(directory, string.Format("{0}.kml", safeName)), false);
            // The link path is relative, gps/name.kml, which matches where the file was written
            // under targetPath.
            return new ExternalReference(
                    new IconElement(new StringElement(ResourceService.GetString("ReportsDocumentReportDocumentReportOpenInGoogleEarth")), "google-earth"),
                    string.Format("gps/{0}.kml", safeName), true);
        }
    }
}
