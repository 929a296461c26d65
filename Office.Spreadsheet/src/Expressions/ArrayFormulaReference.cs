using System.Collections.Generic;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// The expression each cell of an array formula holds: it evaluates the shared formula as an
	/// array and takes the element at the cell's place in the range. A single value fills every
	/// cell; an array too small leaves #N/A beyond its end.
	/// </summary>
	internal class ArrayFormulaReference : Expression
	{
		private readonly ArrayFormula _arrayFormula;

		public ArrayFormulaReference(ArrayFormula arrayFormula)
		{
			_arrayFormula = arrayFormula;
		}

		public ArrayFormula ArrayFormula
		{
			get { return _arrayFormula; }
		}

		public override string GetText(TextContext context)
		{
			return _arrayFormula.Expression.GetText(context);
		}

		public override IEnumerable<Expression> GetSubExpressions()
		{
			yield return _arrayFormula.Expression;
		}

		public override IEnumerable<IDependencyNode> GetPrecedents(EvaluationContext context)
		{
			return _arrayFormula.Expression.GetPrecedents(context);
		}

		protected override object GetObjectImp(EvaluationContext context)
		{
			CellEvaluationContext arrayContext = new CellEvaluationContext(context.Target) { IsArray = true };
			object value = _arrayFormula.Expression.GetObject(arrayContext);
			Range range = _arrayFormula.Range;
			int row = context.Target.Row.Index - range.Row;
			int column = context.Target.Column.Index - range.Column;
			IArray array = value as IArray;
			if (array == null)
				return value;
			if (row >= array.RowCount || column >= array.ColumnCount)
				return Errors.NaError;
			return ArrayExpressionHelper.AccessCell(array[row, column]);
		}

		/// <summary>
		/// The cells of an array formula share one formula, which does not move with any of them.
		/// </summary>
		public override Expression Offset(CellRelativeAddress a)
		{
			return this;
		}

		internal override Expression Transposed(Cell target)
		{
			return this;
		}
	}
}
