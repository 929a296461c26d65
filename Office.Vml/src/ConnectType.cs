using System.Xml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// How connectors attach to a path.
    /// </summary>
    public enum ConnectType
    {
        [XmlEnum("none")]
        None,
        [XmlEnum("rect")]
        Rect,
        [XmlEnum("segments")]
        Segments,
        [XmlEnum("custom")]
        Custom
    }
}
