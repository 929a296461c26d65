using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common.Resources;
using Data.Core;
using Data.Files;
using Data.Models.LocationModels;

namespace ReportBase
{
    /// <summary>
    /// A file node as a report lists it, with where the report saved its copy (SavedPath, and
    /// RelativePath from the report's folder), the copy's hashes and thumbnail, and the error that
    /// stopped the copy, if any.
    /// </summary>
    public class ExportedNode
    {
        public ExportedNode(Node node)
            : this(node, null)
        {
        }

        /// <summary>
        /// A node with no name of its own is saved under the name given.
        /// </summary>
        public ExportedNode(Node node, string name)
        {
            Node = node;
            Name = string.IsNullOrWhiteSpace(name) ? node.Name : name;
        }

        public Node Node { get; private set; }

        /// <summary>
        /// The name the node's copy is saved under.
        /// </summary>
        public string Name { get; private set; }

        public IEnumerable<string> Tags
        {
            get { return Node.Tags; }
        }

        public MetaData MetaData
        {
            get { return Node.MetaData; }
        }

        public string SavedPath { get; set; }

        public string RelativePath { get; set; }

        public string MD5Hash { get; set; }

        public string SHA256Hash { get; set; }

        public string ThumbnailPath { get; set; }

        public string ThumbnailSavedPath { get; set; }

        public Exception SavingError { get; set; }

        /// <summary>
        /// Where the file was made (an image's GPS position), or null when its metadata tells none.
        /// </summary>
        public Coordinate Coordinate
        {
            get
            {
                return Node.MetaData == null ? null : Node.MetaData.Select(GetCoordinate).FirstOrDefault(c => c != null);
            }
        }

        /// <summary>
        /// Two exported nodes are the same when they are of the same node, so a node listed in
        /// several groups is written once.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ExportedNode;
            return other != null && other.GetType() == GetType() && ReferenceEquals(other.Node, Node);
        }

        public override int GetHashCode()
        {
            return Node == null ? 0 : Node.GetHashCode();
        }

        /// <summary>
        /// The position that a "latitude / longitude" metadata field holds (as the media codecs
        /// write it, in degrees), or null for any other field.
        /// </summary>
        public static Coordinate GetCoordinate(MetaDataField field)
        {
            if (field == null || string.IsNullOrEmpty(field.Value) || field.Name != ResourceService.GetString("MetaDataLatitudeAndLongitude"))
            {
                return null;
            }
            var parts = field.Value.Split('/');
            double latitude, longitude;
            if (parts.Length != 2
                || !double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
            {
                return null;
            }
            return new Coordinate(latitude, longitude);
        }
    }
}
