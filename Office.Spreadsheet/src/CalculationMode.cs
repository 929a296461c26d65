/*
 * Recalculation modes, written to XML as the auto, autoNoTable and manual tokens.
 */
using System.Xml.Serialization;

namespace Office.Spreadsheet
{
    public enum CalculationMode
    {
        [XmlEnum("auto")]
        Automatic = 0,
        [XmlEnum("autoNoTable")]
        AutomaticNoTable = 1,
        [XmlEnum("manual")]
        Manual = 2
    }
}
