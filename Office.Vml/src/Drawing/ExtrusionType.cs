using System.Xml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// The projection of an extrusion.
    /// </summary>
    public enum ExtrusionType
    {
        [XmlEnum("perspective")]
        Perspective,
        [XmlEnum("parallel")]
        Parallel
    }
}
