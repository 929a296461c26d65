/*
 * Maps line end shapes to their XML text, with None first, so it is value 0 and the default of an
 * unset field; a lone value becomes a type element.
 */
using System.Xml.Serialization;

namespace Office.Drawing
{
    /// <remarks/>
    [XmlType(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    [XmlRoot(ElementName="type", Namespace="http://schemas.openxmlformats.org/drawingml/2006/main", IsNullable = false)]
    public enum LineEndType {
        [XmlEnum(Name="none")]
        None,

        [XmlEnum(Name="triangle")]
        Triangle,

        [XmlEnum(Name="stealth")]
        Stealth,

        [XmlEnum(Name="diamond")]
        Diamond,

        [XmlEnum(Name="oval")]
        Oval,

        [XmlEnum(Name="arrow")]
        Arrow,
    }
}
