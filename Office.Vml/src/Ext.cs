using System.Xml.Serialization;

namespace Office.Vml
{
    /// <summary>
    /// How an application that does not know an element should treat it (v:ext): as view-only,
    /// as editable, or as kept for compatibility.
    /// </summary>
    public enum Ext
    {
        [XmlEnum("view")]
        View,
        [XmlEnum("edit")]
        Edit,
        [XmlEnum("backwardCompatible")]
        BackwardCompatible
    }
}
