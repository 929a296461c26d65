/*
 * Maps the two effect container kinds to their XML names, "sib" and "tree", for XmlSerializer.
 */
using System;
using System.Xml.Serialization;

namespace Office.Drawing
{
    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum EffectContainerType {
        [XmlEnum(Name="sib")]
        Sibling,

        [XmlEnum(Name="tree")]
        Tree,
    }
}
