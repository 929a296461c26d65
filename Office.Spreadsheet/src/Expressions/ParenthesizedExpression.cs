using System.Collections.Generic;

namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// An expression written in parentheses. It evaluates as its inner expression and keeps the
	/// parentheses in the formula text.
	/// </summary>
	internal class ParenthesizedExpression : Expression
	{
		private readonly Expression _inner;

		public ParenthesizedExpression(Expression inner)
		{
			_inner = inner;
		}

		public Expression Inner
		{
			get { return _inner; }
		}

		/// <summary>
		/// The expression inside any number of parentheses.
		/// </summary>
		internal static Expression UnfoldedParenthesisExpression(Expression expression)
		{
			while (expression is ParenthesizedExpression)
				expression = ((ParenthesizedExpression)expression)._inner;
			return expression;
		}

		public override string GetText(TextContext context)
		{
			return "(" + _inner.GetText(context) + ")";
		}

		public override IEnumerable<Expression> GetSubExpressions()
		{
			yield return _inner;
		}

		public override IEnumerable<IDependencyNode> GetPrecedents(EvaluationContext context)
		{
			return _inner.GetPrecedents(context);
		}

		protected override object GetObjectImp(EvaluationContext context)
		{
			return _inner.GetObject(context);
		}

		public override Expression Offset(CellRelativeAddress a)
		{
			return new ParenthesizedExpression(_inner.Offset(a));
		}

		internal override Expression Transposed(Cell target)
		{
			return new ParenthesizedExpression(_inner.Transposed(target));
		}
	}
}
