/*
 * Cell border line styles. Each XmlEnum attribute gives the exact token XmlSerializer reads and
 * writes, so changing an attribute string changes the file format while the fixed numeric values
 * stay the same.
 */
using System;
using System.Xml.Serialization;

namespace Office.Spreadsheet
{
    public enum BorderStyle
    {
        /// <summary>
        /// None is zero, so a default-initialized field means no border line.
        /// </summary>
        [XmlEnum("none")]
        None = 0,
        [XmlEnum("thin")]
        Thin = 1,
        [XmlEnum("medium")]
        Medium = 2,
        [XmlEnum("dashed")]
        Dashed = 3,
        [XmlEnum("dotted")]
        Dotted = 4,
        [XmlEnum("thick")]
        Thick = 5,
        [XmlEnum("double")]
        Double = 6,
        [XmlEnum("hair")]
        Hair = 7,
        [XmlEnum("mediumDashed")]
        MediumDashed = 8,
        [XmlEnum("dashDot")]
        DashDot = 9,
        [XmlEnum("mediumDashDot")]
        MediumDashDot = 10,
        [XmlEnum("dashDotDot")]
        DashDotDot = 11,
        [XmlEnum("mediumDashDotDot")]
        MediumDashDotDot = 12,
        [XmlEnum("slantDashDot")]
        SlantDashDot = 13,
    }
}
