/*
 * Internal kinds whose lowercase member names match their XmlEnum tokens: num, percent, max, min,
 * formula and percentile.
 */
using System.Xml.Serialization;

namespace Office.Spreadsheet
{
    internal enum CfvoType
    {
        [XmlEnum("num")]
        num= 0,
        [XmlEnum("percent")]
        percent = 1,
        [XmlEnum("max")]
        max = 2,
        [XmlEnum("min")]
        min = 3,
        [XmlEnum("formula")]
        formula = 4,
        [XmlEnum("percentile")]
        percentile = 5
    }
 
}
