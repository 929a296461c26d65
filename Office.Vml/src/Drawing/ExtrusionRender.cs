using System.Xml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// How an extrusion is drawn.
    /// </summary>
    public enum ExtrusionRender
    {
        [XmlEnum("solid")]
        Solid,
        [XmlEnum("wireFrame")]
        WireFrame,
        [XmlEnum("boundingCube")]
        BoundingCube
    }
}
