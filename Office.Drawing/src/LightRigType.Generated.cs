/*
 * Maps each light rig preset to the text XmlSerializer reads and writes in the DrawingML
 * namespace. XmlRoot lets a value serialized alone appear as a rigType element. Member names match
 * their XML text letter for letter.
 */
using System;
using System.Xml.Serialization;

namespace Office.Drawing
{
    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    [XmlRoot(ElementName="rigType", Namespace="http://schemas.openxmlformats.org/drawingml/2006/main", IsNullable = false)]
    public enum LightRigType {
        /// <summary>
        /// As the first member, legacyFlat1 has value 0 and is what an unset field of this type
        /// holds; reordering members shifts every numeric value.
        /// </summary>
        [XmlEnum(Name="legacyFlat1")]
        legacyFlat1,

        [XmlEnum(Name="legacyFlat2")]
        legacyFlat2,

        [XmlEnum(Name="legacyFlat3")]
        legacyFlat3,

        [XmlEnum(Name="legacyFlat4")]
        legacyFlat4,

        [XmlEnum(Name="legacyNormal1")]
        legacyNormal1,

        [XmlEnum(Name="legacyNormal2")]
        legacyNormal2,

        [XmlEnum(Name="legacyNormal3")]
        legacyNormal3,

        [XmlEnum(Name="legacyNormal4")]
        legacyNormal4,

        [XmlEnum(Name="legacyHarsh1")]
        legacyHarsh1,

        [XmlEnum(Name="legacyHarsh2")]
        legacyHarsh2,

        [XmlEnum(Name="legacyHarsh3")]
        legacyHarsh3,

        [XmlEnum(Name="legacyHarsh4")]
        legacyHarsh4,

        /// <summary>
        /// From threePt onward the names drop the legacy prefix; the XmlEnum text, not the member
        /// name, is what appears in files.
        /// </summary>
        [XmlEnum(Name="threePt")]
        threePt,

        [XmlEnum(Name="balanced")]
        balanced,

        [XmlEnum(Name="soft")]
        soft,

        [XmlEnum(Name="harsh")]
        harsh,

        [XmlEnum(Name="flood")]
        flood,

        [XmlEnum(Name="contrasting")]
        contrasting,

        [XmlEnum(Name="morning")]
        morning,

        [XmlEnum(Name="sunrise")]
        sunrise,

        [XmlEnum(Name="sunset")]
        sunset,

        [XmlEnum(Name="chilly")]
        chilly,

        [XmlEnum(Name="freezing")]
        freezing,

        [XmlEnum(Name="flat")]
        flat,

        [XmlEnum(Name="twoPt")]
        twoPt,

        [XmlEnum(Name="glow")]
        glow,

        [XmlEnum(Name="brightRoom")]
        brightRoom,
    }
}
