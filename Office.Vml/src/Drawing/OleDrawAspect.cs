using System.Xml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// Whether an OLE object shows its content or its icon.
    /// </summary>
    public enum OleDrawAspect
    {
        [XmlEnum("Content")]
        Content,
        [XmlEnum("Icon")]
        Icon
    }
}
