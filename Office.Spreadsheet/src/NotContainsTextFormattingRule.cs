/*
 * Styles a cell only when its value is not a string, so an empty (null) value also counts as a
 * match.
 */
using System;

namespace Office.Spreadsheet
{
    public class NotContainsTextFormattingRule : StandardConditionalFormattingRule
    {
        internal override ConditionalFormattingType Type
        {
            get { return ConditionalFormattingType.NotContainsText; }
        }

        internal override bool Apply(Cell cell)
        {
            return ApplyStyle(cell, !(cell.Value is string));
        }
    }
}
