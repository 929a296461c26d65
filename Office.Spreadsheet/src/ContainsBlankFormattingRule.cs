namespace Office.Spreadsheet
{
    public class ContainsBlankFormattingRule : StandardConditionalFormattingRule
    {
        internal override ConditionalFormattingType Type
        {
            get { return ConditionalFormattingType.ContainsBlanks; }
        }

        /// <summary>
        /// An empty cell, or one holding only white space, matches.
        /// </summary>
        internal override bool Apply(Cell cell)
        {
            object value = cell.Value;
            string s = value as string;
            return ApplyStyle(cell, value == null || (s != null && s.Trim().Length == 0));
        }
    }
}
