/*
 * Maps the two pen alignments to "ctr" and "in"; XmlSerializer rejects any other text when reading
 * an algn element.
 */
using System;
using System.Xml.Serialization;

namespace Office.Drawing
{
    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    [XmlRoot(ElementName="algn", Namespace="http://schemas.openxmlformats.org/drawingml/2006/main", IsNullable = false)]
    public enum PenAlignment {
        [XmlEnum(Name="ctr")]
        Center,

        [XmlEnum(Name="in")]
        In,
    }
}
