/*
 * Maps three line end widths to "sm", "med" and "lg", the same codes LineEndLength uses; a lone
 * value becomes a w element.
 */
using System.Xml.Serialization;

namespace Office.Drawing
{
    /// <remarks/>
    [XmlType(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    [XmlRoot(ElementName="w", Namespace="http://schemas.openxmlformats.org/drawingml/2006/main", IsNullable = false)]
    public enum LineEndWidth {
        [XmlEnum(Name="sm")]
        Small,

        [XmlEnum(Name="med")]
        Medium,

        [XmlEnum(Name="lg")]
        Large,
    }
}
