using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A condition given as a formula, parsed relative to the cell that owns it.
	/// </summary>
	internal class ExpressionFormula : CellFormulaBase
	{
		private readonly Expression _expression;

		public ExpressionFormula(Expression expression)
		{
			_expression = expression;
		}

		public Expression Expression
		{
			get { return _expression; }
		}
	}
}
