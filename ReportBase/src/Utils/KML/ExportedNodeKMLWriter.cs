using System.Xml;

namespace ReportBase.Utils.KML
{
    /// <summary>
    /// Places the files whose metadata tells where they were made, named by the file.
    /// </summary>
    public class ExportedNodeKMLWriter : KMLWriter<ExportedNode>
    {
        protected override void WriteItem(XmlWriter writer, ExportedNode item)
        {
            var coordinate = item == null ? null : item.Coordinate;
            if (coordinate == null || !coordinate.IsLocationValid)
            {
                return;
            }
            WritePointPlacemark(writer, item.Node.Name, item.Node.AbsolutePath, null, coordinate.PositionLatitude.Value, coordinate.PositionLongitude.Value, null);
        }
    }
}
