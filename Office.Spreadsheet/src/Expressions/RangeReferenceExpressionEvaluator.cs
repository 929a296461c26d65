/*
 * Exposes a range reference as an array of cell values, shifting the reference by the evaluation
 * context's offset before each lookup.
 */
using System;

namespace Office.Spreadsheet.Expressions
{
	class RangeReferenceExpressionEvaluator : ExpressionArrayBase
	{
		private readonly RangeReferenceExpression _rangeReference;
		private readonly EvaluationContext _context;

		public RangeReferenceExpressionEvaluator(RangeReferenceExpression rangeReference, EvaluationContext context)
		{
			_rangeReference = rangeReference;
			_context = context;
		}

		/// <summary>
		/// Recomputed on every access, so each indexer call and count read offsets the reference
		/// and resolves the Range again, using the context's current offset.
		/// </summary>
		private Range range
		{
			get
			{
				return _rangeReference.RangeReference.Offset(_context.Offset).Range;
			}
		}

		public override object this[int row, int column]
		{
			get { return range[row, column].Value; }
		}

		public override int RowCount
		{
			get { return range.RowSpan; }
		}

		public override int ColumnCount
		{
			get { return range.ColumnSpan; }
		}
	}
}
