using System.Xml.Serialization;

namespace Office.Vml.Drawing
{
    /// <summary>
    /// When a linked OLE object is updated.
    /// </summary>
    public enum OleUpdateMode
    {
        [XmlEnum("Always")]
        Always,
        [XmlEnum("OnCall")]
        OnCall
    }
}
