using System.Xml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// Whether an OLE object is embedded or linked.
    /// </summary>
    public enum OleType
    {
        [XmlEnum("Embed")]
        Embed,
        [XmlEnum("Link")]
        Link
    }
}
