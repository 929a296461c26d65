namespace Office.Spreadsheet
{
	public class ExpressionFormattingRule : StandardConditionalFormattingRule
	{
		internal override ConditionalFormattingType Type
		{
			get { return ConditionalFormattingType.Expression; }
		}

		/// <summary>
		/// The cell matches when the formula, worked out for it, is TRUE or a number other than 0.
		/// </summary>
		internal override bool Apply(Cell cell)
		{
			object value = GetFormulaValue(Formula1, cell);
			Cell reference = value as Cell;
			if (reference != null)
				value = reference.Value;
			bool matches = value is bool ? (bool)value : CellHelper.IsDoubleValue(value) && CellHelper.DoubleValue(value) != 0;
			return ApplyStyle(cell, matches);
		}
	}
}
