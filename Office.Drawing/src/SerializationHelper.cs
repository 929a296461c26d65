/*
 * Converts between the integer units used in XML attributes and the doubles used in code, through
 * extension and static helpers on ReadContext and WriteContext. Each Get/Set pair applies one
 * scale factor in opposite directions: thousandths for percents, 60000ths for fixed angles,
 * hundredths for font sizes, and EmuConverter for coordinates. As a result, values survive a round
 * trip up to rounding.
 */
using System;
using Office.Core.Serialization;
using Office.Drawing.Internals;

namespace Office.Drawing
{
    internal static class SerializationHelper
    {
        public static double GetOptionalPercent(this ReadContext c, string name, int defaultValue)
        {
            double val = c.GetOptionalInteger(name, defaultValue);
            // Because val is a double, the division keeps fractions, so 12345 becomes 12.345
            // rather than 12.
            return val / 1000;
        }


        public static void SetOptionalPercent(this WriteContext c, string name, double value, int defaultValue)
        {
            // Math.Round uses its default midpoint-to-even rule before the cast to int, so 12.3456
            // is written as 12346.
            int intVal = (int)Math.Round(value * 1000);
            c.SetOptionalInteger(name, intVal, defaultValue);
        }


        internal static double GetOptionalPositiveCoordinate(ReadContext c, string attributeName, int defaultValue)
        {
            int val = c.GetOptionalInteger(attributeName, defaultValue);
            return EmuConverter.FromEmu(val);
        }


        internal static double GetOptionalPositiveFixedAngle(this ReadContext c, string attributeName, int defaultValue)
        {
            double val = c.GetOptionalInteger(attributeName, defaultValue);
            // A stored 5400000 reads back as 90.
            return val / 60000;
        }


        internal static void SetOptionalPositiveCoordinate(WriteContext c, string attributeName, double value, int defaultValue)
        {
            c.SetOptionalInteger64(attributeName, EmuConverter.ToEmu(value), defaultValue);
        }


        internal static void SetOptionalPositiveFixedAngle(this WriteContext c, string attributeName, double direction, int defaultValue)
        {
            c.SetOptionalInteger(attributeName, (int)Math.Round(direction * 60000), defaultValue);
        }

        internal static double GetFontSize(ReadContext c, string attributeName)
        {
            double val = c.GetInteger(attributeName);
            return val / 100;
        }

        internal static void SetFontSize(WriteContext c, string attributeName, double value)
        {
            int intVal = (int)Math.Round(value * 100);
            c.SetInteger(attributeName, intVal);
        }
    }
}
