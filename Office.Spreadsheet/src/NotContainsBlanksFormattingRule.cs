
/*
 * Conditional-formatting rule that styles a cell holding a non-empty string; non-string values
 * become null in the cast, so numbers and other values count as blank.
 */
namespace Office.Spreadsheet
{
    public class NotContainsBlanksFormattingRule : StandardConditionalFormattingRule
    {
        internal override ConditionalFormattingType Type
        {
            get
            {
                return ConditionalFormattingType.NotContainsBlanks;
            }
        }

        internal override bool Apply(Cell cell)
        {
            string stringValue = (cell.Value as string);
            bool stringValueIsNullOrEmpty = string.IsNullOrEmpty(stringValue);
            return ApplyStyle(cell, !stringValueIsNullOrEmpty);
        }
    }
}
