/*
 * Calendar systems a value can be tied to. XmlSerializer maps each member to the token in its
 * XmlEnum attribute, and the explicit numbers keep conversions to and from integers stable.
 */
using System.Xml.Serialization;

namespace Office.Spreadsheet
{
    public enum CalendarType
    {
        /// <summary>
        /// None is zero, so an uninitialized field means no calendar.
        /// </summary>
        [XmlEnum("none")]
        None = 0,
        [XmlEnum("gregorian")]
        Gregorian = 1,
        [XmlEnum("gregorianUs")]
        GregorianUs = 2,
        [XmlEnum("japan")]
        Japan = 3,
        [XmlEnum("taiwan")]
        Taiwan = 4,
        [XmlEnum("korea")]
        Korea = 5,
        [XmlEnum("hijri")]
        Hijri = 6,
        [XmlEnum("thai")]
        Thai = 7,
        [XmlEnum("hebrew")]
        Hebrew = 8,
        [XmlEnum("gregorianMeFrench")]
        GregorianMeFrench = 9,
        [XmlEnum("gregorianArabic")]
        GregorianArabic = 10,
        [XmlEnum("gregorianXlitEnglish")]
        GregorianXlitEnglish = 11,
        [XmlEnum("gregorianXlitFrench")]
        GregorianXlitFrench = 12
    }
}
