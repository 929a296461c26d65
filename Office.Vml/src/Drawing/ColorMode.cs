using System.Xml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// Whether the extrusion colour follows the shape or is its own.
    /// </summary>
    public enum ColorMode
    {
        [XmlEnum("auto")]
        Auto,
        [XmlEnum("custom")]
        Custom
    }
}
