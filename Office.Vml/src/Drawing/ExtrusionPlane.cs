using System.Xml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// The plane an extrusion runs along.
    /// </summary>
    public enum ExtrusionPlane
    {
        [XmlEnum("XY")]
        XY,
        [XmlEnum("ZX")]
        ZX,
        [XmlEnum("YZ")]
        YZ
    }
}
