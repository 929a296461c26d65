using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace ReportBase.Utils.KML
{
    /// <summary>
    /// Writes items as KML placemarks, in the order they were added. A write may be split into
    /// files of LimitPerFile items each: name.kml becomes name_1.kml, name_2.kml and so on. After
    /// each item LocationProceeded is raised; setting StopWriting then ends the write, and the file
    /// being written is closed as it stands. Items a subclass cannot place are skipped but still
    /// counted.
    /// </summary>
    public abstract class KMLWriter<TItem>
    {
        public const int DefaultLimitPerFile = 25000;

        private const string KmlNamespace = "http://www.opengis.net/kml/2.2";

        private readonly List<TItem> _items = new List<TItem>();

        protected KMLWriter()
        {
            LimitPerFile = DefaultLimitPerFile;
        }

        public event EventHandler<LocationProceededEventArgs> LocationProceeded;

        public int LimitPerFile { get; set; }

        public bool StopWriting { get; set; }

        public int Count
        {
            get { return _items.Count; }
        }

        public void Add(IEnumerable<TItem> items)
        {
            if (items != null)
            {
                _items.AddRange(items);
            }
        }

        /// <summary>
        /// Writes the items to path, or, with createMultiple and more items than LimitPerFile, to
        /// numbered files beside it. Returns the files written.
        /// </summary>
        public IList<string> Write(string path, bool createMultiple)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            StopWriting = false;
            int limit = LimitPerFile > 0 ? LimitPerFile : DefaultLimitPerFile;
            bool split = createMultiple && _items.Count > limit;
            int fileCount = split ? (_items.Count + limit - 1) / limit : 1;
            var files = new List<string>();
            int written = 0;
            for (int file = 0; file < fileCount && !StopWriting; file++)
            {
                var filePath = split
                    ? Path.Combine(directory ?? string.Empty, string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(path), file + 1, Path.GetExtension(path)))
                    : path;
                var part = split ? _items.Skip(file * limit).Take(limit) : _items;
                written = WriteFile(filePath, Path.GetFileNameWithoutExtension(filePath), part, written, file + 1);
                files.Add(filePath);
            }
            return files;
        }

        private int WriteFile(string path, string name, IEnumerable<TItem> items, int written, int fileIndex)
        {
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (var writer = XmlWriter.Create(path, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("kml", KmlNamespace);
                writer.WriteStartElement("Document");
                writer.WriteElementString("name", name);
                foreach (var item in items)
                {
                    if (StopWriting)
                    {
                        break;
                    }
                    WriteItem(writer, item);
                    written++;
                    OnLocationProceeded(written, fileIndex);
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            return written;
        }

        /// <summary>
        /// Writes the item's placemark, or nothing when it has no place.
        /// </summary>
        protected abstract void WriteItem(XmlWriter writer, TItem item);

        /// <summary>
        /// A Placemark with a name, a description, a time and a point; null parts are left out.
        /// </summary>
        protected static void WritePointPlacemark(XmlWriter writer, string name, string description, DateTimeOffset? time, double latitude, double longitude, double? elevation)
        {
            writer.WriteStartElement("Placemark");
            WritePlacemarkHeader(writer, name, description, time);
            writer.WriteStartElement("Point");
            writer.WriteElementString("coordinates", FormatCoordinate(latitude, longitude, elevation));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// A Placemark with a line through the points, in order.
        /// </summary>
        protected static void WriteLinePlacemark(XmlWriter writer, string name, string description, DateTimeOffset? time, IEnumerable<Tuple<double, double, double?>> points)
        {
            writer.WriteStartElement("Placemark");
            WritePlacemarkHeader(writer, name, description, time);
            writer.WriteStartElement("LineString");
            writer.WriteElementString("tessellate", "1");
            writer.WriteElementString("coordinates", string.Join(" ", points.Select(p => FormatCoordinate(p.Item1, p.Item2, p.Item3))));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// KML's "longitude,latitude[,altitude]", in invariant culture.
        /// </summary>
        protected static string FormatCoordinate(double latitude, double longitude, double? elevation)
        {
            return elevation.HasValue
                ? string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", longitude, latitude, elevation.Value)
                : string.Format(CultureInfo.InvariantCulture, "{0},{1}", longitude, latitude);
        }

        private static void WritePlacemarkHeader(XmlWriter writer, string name, string description, DateTimeOffset? time)
        {
            if (!string.IsNullOrEmpty(name))
            {
                writer.WriteElementString("name", name);
            }
            if (!string.IsNullOrEmpty(description))
            {
                writer.WriteElementString("description", description);
            }
            if (time.HasValue)
            {
                writer.WriteStartElement("TimeStamp");
                writer.WriteElementString("when", time.Value.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
        }

        private void OnLocationProceeded(int written, int fileIndex)
        {
            var handler = LocationProceeded;
            if (handler != null)
            {
                handler(this, new LocationProceededEventArgs { ProceededLocationIndex = written, FileIndex = fileIndex });
            }
        }
    }
}
