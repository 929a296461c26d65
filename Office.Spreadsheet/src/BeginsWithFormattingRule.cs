namespace Office.Spreadsheet
{
    public class BeginsWithFormattingRule : StandardConditionalFormattingRule
    {
        internal override ConditionalFormattingType Type
        {
            get { return ConditionalFormattingType.BeginsWith; }
        }

        /// <summary>
        /// Text that starts with the rule's text matches.
        /// </summary>
        internal override bool Apply(Cell cell)
        {
            string s = cell.Value as string;
            return ApplyStyle(cell, s != null && Text != null && s.StartsWith(Text, System.StringComparison.CurrentCultureIgnoreCase));
        }
    }
}
