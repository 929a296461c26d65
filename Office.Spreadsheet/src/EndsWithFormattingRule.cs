/*
 * Formats a cell whose value is a string ending with the rule's Text; non-string values, numbers
 * included, never match.
 */
using System;
using Office.Core;

namespace Office.Spreadsheet
{
    public class EndsWithFormattingRule : StandardConditionalFormattingRule
    {
        internal override ConditionalFormattingType Type
        {
            get
            {
                return ConditionalFormattingType.EndsWith;
            }
        }

        internal override bool Apply(Cell cell)
        {
            string s = cell.Value as string;
            // String.EndsWith(string) compares case-sensitively using the current culture.
            bool b = (s != null && s.EndsWith(this.Text));
            return ApplyStyle(cell, b);
        }

    }
}
