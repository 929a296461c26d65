/*
 * Maps font collection choices to the text XmlSerializer reads and writes; XmlRoot lets a value
 * serialized alone appear as a fontCollectionIndex element.
 */
using System;
using System.Xml.Serialization;

namespace Office.Drawing
{
    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    [XmlRoot(ElementName="fontCollectionIndex", Namespace="http://schemas.openxmlformats.org/drawingml/2006/main", IsNullable = false)]
    public enum FontCollectionIndex {
        [XmlEnum(Name="none")]
        None,

        [XmlEnum(Name="major")]
        Major,

        [XmlEnum(Name="minor")]
        Minor,
    }
}
