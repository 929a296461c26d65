using System;

namespace Office.Spreadsheet
{
    public class ContainsTextFormattingRule : StandardConditionalFormattingRule
    {
        internal override ConditionalFormattingType Type
        {
            get { return ConditionalFormattingType.ContainsText; }
        }

        /// <summary>
        /// Text holding the rule's text, in any case, matches.
        /// </summary>
        internal override bool Apply(Cell cell)
        {
            string s = cell.Value as string;
            return ApplyStyle(cell, s != null && Text != null && s.IndexOf(Text, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }
    }
}
