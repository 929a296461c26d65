/*
 * Maps three line end lengths to "sm", "med" and "lg"; a value serialized alone becomes a len
 * element, and the default is Small.
 */
using System.Xml.Serialization;

namespace Office.Drawing
{
    /// <remarks/>
    [XmlType(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    [XmlRoot(ElementName="len", Namespace="http://schemas.openxmlformats.org/drawingml/2006/main", IsNullable = false)]
    public enum LineEndLength {
        [XmlEnum(Name="sm")]
        Small,

        [XmlEnum(Name="med")]
        Medium,

        [XmlEnum(Name="lg")]
        Large,
    }
}
