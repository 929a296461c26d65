/*
 * Kelvin unit with symbol "K": Celsius is value − 273.15 and Farenheit is value·9/5 − 459.67, so
 * 373.15 gives 100 and 212; other targets throw.
 */
using System;

namespace Office.Spreadsheet.AnalysisToolPak
{
    internal class Kelvin : UnitBase
    {
        public Kelvin() : base("K") { }
        public override double ConvertTo(double value, UnitBase other)
        {
            if (other is Kelvin)
                return value;
            if (other is Celsius)
                return value - 273.15;
            if (other is Farenheit)
                return value * 9 / 5 - 459.67;
            throw new NotSupportedException();
        }
    }
}
