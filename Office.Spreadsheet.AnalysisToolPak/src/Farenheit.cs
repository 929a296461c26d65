/*
 * Farenheit temperature unit with symbol "F": Celsius is (value − 32)/1.8 and Kelvin is (value +
 * 459.67)/1.8, so 212 gives 100 and 373.15; other targets throw NotSupportedException.
 */
using System;

namespace Office.Spreadsheet.AnalysisToolPak
{
    internal class Farenheit : UnitBase
    {
        public Farenheit()
            : base("F")
        {
        }
        public override double ConvertTo(double value, UnitBase other)
        {
            if (other is Farenheit)
                return value;
            if (other is Celsius)
                return (value - 32) / 1.8;
            if (other is Kelvin)
                return (value + 459.67) / 1.8;
            throw new NotSupportedException();
        }
    }
}
