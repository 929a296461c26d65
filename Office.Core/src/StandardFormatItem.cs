/*
 * Formats a value by calling IFormattable.ToString with the stored format string and a null
 * provider, which selects the current culture.
 */
using System;

namespace Office.Core
{
    internal class StandardFormatItem : FormatItem
    {
        public string format;

        public StandardFormatItem(string format)
        {
            this.format = format;
        }

        public override object Format(IFormattable obj)
        {
            return obj.ToString(format, null);
        }
    }
}
