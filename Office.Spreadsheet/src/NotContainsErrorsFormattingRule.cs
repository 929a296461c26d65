namespace Office.Spreadsheet
{
	public class NotContainsErrorsFormattingRule : StandardConditionalFormattingRule
	{
		internal override ConditionalFormattingType Type
		{
			get { return ConditionalFormattingType.NotContainsErrors; }
		}

		internal override bool Apply(Cell cell)
		{
			return ApplyStyle(cell, !(cell.Value is Error));
		}
	}
}
