/*
 * Celsius temperature unit with symbol "C": it converts to Farenheit by ×1.8 + 32 and to Kelvin by
 * + 273.15, so 100 gives 212 and 373.15; any other target throws NotSupportedException.
 */
using System;

namespace Office.Spreadsheet.AnalysisToolPak
{
    internal class Celsius : UnitBase
    {
        public Celsius()
            : base("C")
        {
        }
        public override double ConvertTo(double value, UnitBase other)
        {
            if (other is Celsius)
                return value;
            if (other is Farenheit)
                return (value * 1.8 + 32);
            if (other is Kelvin)
                return (value + 273.15);
            throw new NotSupportedException();
        }
    }
}
