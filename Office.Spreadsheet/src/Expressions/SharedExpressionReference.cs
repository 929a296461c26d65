using System.Collections.Generic;

namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// A cell's part of a shared formula: the formula of the range's top-left cell moved to this
	/// cell.
	/// </summary>
	internal class SharedExpressionReference : Expression
	{
		private readonly SharedExpression _sharedExpression;
		private readonly Cell _cell;

		public SharedExpressionReference(SharedExpression sharedExpression, Cell cell)
		{
			_sharedExpression = sharedExpression;
			_cell = cell;
		}

		public SharedExpression SharedExpression
		{
			get { return _sharedExpression; }
		}

		/// <summary>
		/// The formula as this cell has it.
		/// </summary>
		public Expression ActualExpression
		{
			get { return _sharedExpression.TopLeftExpression.Offset(_cell.Address - _sharedExpression.Address.TopLeft); }
		}

		public override string GetText(TextContext context)
		{
			return ActualExpression.GetText(context);
		}

		public override IEnumerable<Expression> GetSubExpressions()
		{
			yield return ActualExpression;
		}

		public override IEnumerable<IDependencyNode> GetPrecedents(EvaluationContext context)
		{
			return ActualExpression.GetPrecedents(context);
		}

		protected override object GetObjectImp(EvaluationContext context)
		{
			return ActualExpression.GetObject(context);
		}

		public override Expression Offset(CellRelativeAddress a)
		{
			return ActualExpression.Offset(a);
		}

		internal override Expression Transposed(Cell target)
		{
			return ActualExpression.Transposed(target);
		}
	}
}
