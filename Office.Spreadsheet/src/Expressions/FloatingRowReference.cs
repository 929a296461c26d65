/*
 * Represents a row reference stored as an offset from the row of the cell being evaluated, shown
 * in R[n] form, for example R[-2].
 */
namespace Office.Spreadsheet.Expressions
{
	internal partial class FloatingRowReference :
		RowReference
	{
		private readonly int _offset;
		private readonly Worksheet _worksheet;

		public FloatingRowReference( Worksheet worksheet, int offset )
		{
			_offset = offset;
			_worksheet = worksheet;
		}
		
		internal override DimensionReference<Column, Row> SwapDimension()
		{
			return new FloatingColumnReference( Worksheet, _offset );
		}

		internal override string GetText( TextContext context )
		{
			Cell targetCell = context.EvaluationContext.Target;
			// The row is the target's row index plus the evaluation offset plus this reference's
			// offset. For target row 5, evaluation offset 1 and _offset -2, the result is row 4.
			int index = targetCell.Row.Index + context.EvaluationContext.Offset.Row + _offset;

			return targetCell.Worksheet.Rows[index].Label;
		}

		internal override Row GetRow( EvaluationContext context )
		{
			return _worksheet.Rows[context.Target.Row.Index + context.Offset.Row + _offset];
		}
		/// <summary>
		/// Returns the same instance, so shifting leaves the stored offset unchanged.
		/// </summary>
		internal override RowReference Offset( CellRelativeAddress address )
		{
			return this;
		}

		#region DimensionReference<Column,Row> Members

		public override Worksheet Worksheet
		{
			get { return _worksheet; }
		}

		public override string Label
		{
			get { return "R[" + _offset + "]"; }
		}

		#endregion
	}
}
