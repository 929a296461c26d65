using System.Collections.Generic;

namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// A reference to one cell in a formula. The formula's own sheet (the caller) is left out of
	/// the text; a cell on another sheet is written with its sheet name.
	/// </summary>
	internal class CellReferenceExpression : CellEnumeratorExpression
	{
		private readonly CellReference _cellReference;
		private readonly Worksheet _caller;

		public CellReferenceExpression(CellReference cellReference, Worksheet caller)
		{
			_cellReference = cellReference;
			_caller = caller;
		}

		public CellReference CellReference
		{
			get { return _cellReference; }
		}

		public Worksheet Caller
		{
			get { return _caller; }
		}

		public override Worksheet Worksheet
		{
			get { return _cellReference.Worksheet; }
		}

		public override string GetText(TextContext context)
		{
			string text = _cellReference.GetText(context);
			if (_cellReference.Worksheet != _caller)
				text = _cellReference.Worksheet.SafeName + "!" + text;
			return text;
		}

		public override IEnumerable<Expression> GetSubExpressions()
		{
			yield break;
		}

		public override IEnumerable<IDependencyNode> GetPrecedents(EvaluationContext context)
		{
			yield return _cellReference.GetCell(context);
		}

		protected internal override ICellEnumerator GetCellsValue(EvaluationContext context)
		{
			return _cellReference.GetCell(context);
		}

		public override Expression Offset(CellRelativeAddress a)
		{
			return new CellReferenceExpression(_cellReference.Offset(a), _caller);
		}

		internal override Expression Transposed(Cell target)
		{
			return new CellReferenceExpression(_cellReference.Transposed(target), _caller);
		}
	}
}
