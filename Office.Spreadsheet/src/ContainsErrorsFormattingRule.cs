/*
 * A conditional-formatting rule whose style applies to cells whose value is an Error.
 */
namespace Office.Spreadsheet
{
	public class ContainsErrorsFormattingRule : StandardConditionalFormattingRule
	{
		internal override ConditionalFormattingType Type
		{
			get { return ConditionalFormattingType.ContainsErrors; }
		}

		internal override bool Apply(Cell cell)
		{
			return ApplyStyle(cell, cell.Value is Error);
		}
	}
}
