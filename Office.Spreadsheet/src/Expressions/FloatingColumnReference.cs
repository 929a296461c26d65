namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// Column reference given only as a distance from the column of the cell evaluating it.
	/// </summary>
	internal class FloatingColumnReference : ColumnReference
	{
		private readonly int _offset;
		private readonly Worksheet _worksheet;

		public FloatingColumnReference(Worksheet worksheet, int offset)
		{
			_offset = offset;
			_worksheet = worksheet;
		}

		internal override DimensionReference<Row, Column> SwapDimension()
		{
			return new FloatingRowReference(Worksheet, _offset);
		}

		internal override string GetText(TextContext context)
		{
			Cell targetCell = context.EvaluationContext.Target;
			int index = targetCell.Column.Index + context.EvaluationContext.Offset.Column + _offset;
			return targetCell.Worksheet.Columns[index].Label;
		}

		internal override Column GetColumn(EvaluationContext context)
		{
			return _worksheet.Columns[context.Target.Column.Index + context.Offset.Column + _offset];
		}

		/// <summary>
		/// The reference stays relative to its target, so offsetting returns the same instance.
		/// </summary>
		internal override ColumnReference Offset(CellRelativeAddress address)
		{
			return this;
		}

		public override Worksheet Worksheet
		{
			get { return _worksheet; }
		}

		public override string Label
		{
			get { return "C[" + _offset + "]"; }
		}
	}
}
