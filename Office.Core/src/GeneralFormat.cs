/*
 * The "General" format. It writes null as an empty string, a boolean through BooleanToString, and
 * any other value through ToString. The overload with maxCount shortens a double's text to fit a
 * character limit by lowering the number of significant digits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Office.Core.Formatting;

namespace Office.Core
{
    public class GeneralFormat : Format
    {
        internal GeneralFormat()
            : base("General")
        {
        }

        public override object GetFormattedValue(object o, IFormatValueConverter converter)
        {
            CanFormat(o);
            if (o == null)
            {
                return "";
            }
            
            if (o is bool)
            {
                return BooleanToString((bool)o);
            }
            return o.ToString();
        }

        public override bool CanFormat(object o)
        {
            if (o == null)
                return true;

            if (o is bool)
                return true;

            if (o is string)
                return true;

            if (o is double)
                return true;

            if (o is int)
                return true;

            return false;
        }

        internal override void Analyze(List<FormatToken> list)
        {
        }

        public override FormatCategory Category
        {
            get { return FormatCategory.General; }
        }

        public object GetFormattedValue(object value, int maxCount)
        {
            if (value is double)
            {
                double d = (double)value;
                string x = d.ToString();
                int minLength = x.Length;
                if (x.Length <= maxCount)
                {
                    return x;
                }
                // Tries the "G" specifier with maxCount significant digits, then fewer, and
                // returns the first result that fits. For example, 3.14159265 with maxCount 4: G4
                // gives "3.142" (5 characters, too long) and G3 gives "3.14", which is returned.
                // If nothing fits, the shortest text seen is returned.
                for (int i = maxCount; i >= 0; i--)
                {
                    string result = d.ToString("G" + i);
                    if (result.Length <= maxCount)
                    {
                        return result;
                    }
                    if (result.Length < minLength)
                    {
                        minLength = Math.Min(result.Length, minLength);
                        x = result;
                    }
                }
                return x;
            }
            // Values other than double use the single-argument overload.
            return GetFormattedValue(value);
        }
    }
}
