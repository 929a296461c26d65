/*
 * Formats any value as a RepeatText holding the single character given at construction, ignoring
 * the value passed in.
 */
using System;
using System.Security;

namespace Office.Core
{
    class RepeatTextFormatItem : FormatItem
    {
        private readonly char _char;

        public RepeatTextFormatItem(char c)
        {
            _char = c;
        }

         public override object Format(IFormattable obj)
        {
            return new RepeatText(_char.ToString());
        }
    }
}
