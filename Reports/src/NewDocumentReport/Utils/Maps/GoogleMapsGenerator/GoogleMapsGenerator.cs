/*
 * Collects items, converts each through the subclass's GetMapLocation into a JavaScript
 * addCoordinate call, and writes an HTML map page from a template. Supporting images and a jQuery
 * script are saved beside that page. Items keep insertion order, and Write must run after they are
 * added. Name fills the template title.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Common.Resources;
using Data.Models.LocationModels;
using Reports.NewDocumentReport.Elements;
using Reports.OldReportFormat.CaseElements;

namespace Reports.NewDocumentReport.Utils.Maps.GoogleMapsGenerator
{
    public abstract class GoogleMapsGenerator<T>
    {
        private readonly List<T> _items = new List<T>();
        public string Name { get; set; }

        protected GoogleMapsGenerator()
        {
        }

        public void Add(T item)
        {
            _items.Add(item);
        }

        public void AddRange(IEnumerable<T> items)
        {
            _items.AddRange(items);
        }

        private string GetCoordinates()
        {
            return string.Join("\n", GetLocations().ToArray());
        }

        private IEnumerable<string> GetLocations()
        {
            var idx = 0;
            foreach (var item in _items)
            {
                // Incremented before the call, so the first item gets 1, and items that throw or
                // return null still use up a number.
                idx++;
                MapLocation ml;
                try
                {
                    ml = GetMapLocation(item, idx);
                }
                catch (System.Exception)
                {
                    // A failure in the subclass drops only that item.
                    continue;
                }
                // A null location means the item has no marker.
                if (ml != null)
                {
                    yield return ml.ToAddStatement();
                }
            }
        }

        public void Write(string targetFile)
        {
            // Replaces the placeholders with Name and the newline-joined statements; a null Name
            // removes the title placeholder, as String.Replace treats a null new value as empty.
            var sw = MapsResources.map_file.Replace("<% title %>", Name).Replace("<% add-coordinate %>", GetCoordinates());

            var targetFolder = Path.GetDirectoryName(targetFile);
            // Creates the folder when missing so the page and its assets can be written.
            if (!Directory.Exists(targetFolder))
            {
                Directory.CreateDirectory(targetFolder);
            }

            File.WriteAllText(targetFile, sw);

            // copy additional files

            MapsResources.map.Save(Path.Combine(targetFolder, "map.png"));
            MapsResources.house.Save(Path.Combine(targetFolder, "house.png"));
            MapsResources.location_pin.Save(Path.Combine(targetFolder, "location_pin.png"));
            MapsResources.minus.Save(Path.Combine(targetFolder, "minus.png"));
            MapsResources.plus.Save(Path.Combine(targetFolder, "plus.png"));            
            File.WriteAllText(Path.Combine(targetFolder, "jquery-min.js"), MapsResources.jquery_min);
        }

        protected abstract MapLocation GetMapLocation(T item, int i);

        protected class MapLocation
        {
            public MapLocation(double lng, double lat, string name, string extraHtml)
            {
                Long = lng;
                Lat = lat;
                Name = name;
                ExtraHtml = extraHtml;
            }

            public double Long { get; set; }
            public double Lat { get; set; }
            public string Name { get; set; }
            public string ExtraHtml { get; set; }

            public string ToAddStatement()
            {
                // Latitude comes before longitude, and invariant culture keeps '.' as the decimal
                // separator whatever the machine locale.
                return string.Format(
                    "addCoordinate({0},{1}, '{2}', '{3}');",
                        Lat.ToString(CultureInfo.InvariantCulture),
                        Long.ToString(CultureInfo.InvariantCulture),
                        EscapeJs(Name),
                        EscapeJs(ExtraHtml));
            }

            private string EscapeJs(string str)
            {
                if (string.IsNullOrEmpty(str))
                {
                    return "";
                }
                return str.Replace(@"\", @"\\").Replace("'", @"\'")
                    .Replace("\r", @"\r").Replace("\n", @"\n")
                    .Replace("\u2028", @"\u2028").Replace("\u2029", @"\u2029")
                    .Replace("<", @"\u003C").Replace(">", @"\u003E");
            }
        }
    }
}
