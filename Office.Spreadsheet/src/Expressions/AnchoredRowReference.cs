namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// Row reference tied to one row. When locked, offsets never move it and its label gets a "$"
	/// prefix.
	/// </summary>
	internal class AnchoredRowReference : RowReference
	{
		private readonly Row _anchor;
		private readonly bool _isLocked;

		public AnchoredRowReference(Row row, bool isLocked)
		{
			_anchor = row;
			_isLocked = isLocked;
		}

		internal override DimensionReference<Column, Row> SwapDimension()
		{
			// A column reference at the same index as this row, with the same lock.
			return new AnchoredColumnReference(Worksheet.Columns[Anchor.Index], IsLocked);
		}

		internal override string GetText(TextContext context)
		{
			return Label;
		}

		public override Row Anchor
		{
			get { return _anchor; }
		}

		public override Worksheet Worksheet
		{
			get { return _anchor.Worksheet; }
		}

		public bool IsLocked
		{
			get { return _isLocked; }
		}

		internal override RowReference Offset(CellRelativeAddress address)
		{
			if (IsLocked || address.Row == 0)
				return this;
			return new AnchoredRowReference(Worksheet.Rows[Anchor.Index + address.Row], IsLocked);
		}

		internal override Row GetRow(EvaluationContext context)
		{
			if (IsLocked || context.Offset.Row == 0)
				return Anchor;
			return Worksheet.Rows[Anchor.Index + context.Offset.Row];
		}

		/// <summary>
		/// "$3" when locked, "3" otherwise.
		/// </summary>
		public override string Label
		{
			get { return (IsLocked ? "$" : "") + Anchor.Label; }
		}
	}
}
