namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// A reference to a row (T is Row) or a column (T is Column). Swapping the dimension gives the
	/// reference of the other kind at the same index, as transposing needs.
	/// </summary>
	internal abstract class DimensionReference<T, TSwap> : Reference where T : Dimension where TSwap : Dimension
	{
		/// <summary>
		/// The row or column referred to; null for a reference that only has a distance from
		/// the cell evaluating it.
		/// </summary>
		public virtual T Anchor
		{
			get { return null; }
		}

		public abstract string Label { get; }

		internal abstract string GetText(TextContext context);

		internal abstract DimensionReference<TSwap, T> SwapDimension();
	}

	/// <summary>
	/// A reference to a row.
	/// </summary>
	internal abstract class RowReference : DimensionReference<Row, Column>
	{
		internal abstract RowReference Offset(CellRelativeAddress address);

		/// <summary>
		/// The row referred to when evaluated in the given context.
		/// </summary>
		internal abstract Row GetRow(EvaluationContext context);
	}

	/// <summary>
	/// A reference to a column.
	/// </summary>
	internal abstract class ColumnReference : DimensionReference<Column, Row>
	{
		internal abstract ColumnReference Offset(CellRelativeAddress address);

		/// <summary>
		/// The column referred to when evaluated in the given context.
		/// </summary>
		internal abstract Column GetColumn(EvaluationContext context);
	}
}
