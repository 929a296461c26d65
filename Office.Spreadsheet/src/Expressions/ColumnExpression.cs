/*
 * Evaluates a column name as a reference to a worksheet range. The range is looked up by that name
 * on each evaluation, shown as the name in square brackets, and tracked through the workbook's
 * name node for the name. When a single value is needed, one cell is taken from the range by
 * intersecting it with the target cell.
 */
namespace Office.Spreadsheet.Expressions
{
	using System.Collections.Generic;
	using Collections;
	using Extensibility;

	internal class ColumnExpression : Expression
	{
		public readonly Worksheet Worksheet;
		private readonly string name;

		public ColumnExpression(Worksheet worksheet, string name)
		{
			this.name = name;
			this.Worksheet = worksheet;
		}

		internal override Expression Transposed(Cell target)
		{
			throw new System.NotSupportedException();
		}

		public override System.Collections.Generic.IEnumerable<Expression> GetSubExpressions()
		{
			yield break;
		}

		/// <summary>
		/// Returns the same instance, so the reference does not shift when its formula is moved or
		/// filled.
		/// </summary>
		public override Expression Offset(CellRelativeAddress a)
		{
			return this;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public override string GetText(TextContext context)
		{
			return "[" + this.Name + "]";
		}

		public override IEnumerable<IDependencyNode> GetPrecedents(EvaluationContext context)
		{
			yield return context.Worksheet.Workbook.NameManager.GetNameNode(Name);
		}

		/// <summary>
		/// A one-cell range gives its first cell, and a name that finds no range gives the name
		/// error.
		/// </summary>
		protected override object GetObjectImp(EvaluationContext context)
		{
			var range = this.Worksheet.GetRange(this.Name);
			if (range is SingleCellRange)
				return range.FirstCell;
			if (range == null)
				return Errors.NameError;
			return range;
		}

		/// <summary>
		/// Picks the cell in line with the target. For a single-column range and a target at row
		/// index 5, it reads that column at row index 5. A single-row range uses the target's
		/// column instead, and a range with several rows and columns gives the value error.
		/// </summary>
		public override object GetValue(EvaluationContext context)
		{
			var result = GetObject(context);
			if (result is Range)
			{
				var range = (Range)result;
				if (range.ColumnSpan == 1)
					return range.Worksheet[context.Target.Row.Index, range.TopLeft.Column.Index].Value;
				if (range.RowSpan == 1)
					return range.Worksheet[range.TopLeft.Row.Index, context.Target.Column.Index].Value;
				return Errors.ValueError;
			}
			if (result is Cell)
				return ((Cell)result).Value;
			return result;
		}
	}
}
