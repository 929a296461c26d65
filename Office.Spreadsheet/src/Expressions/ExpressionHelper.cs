using System.Collections.Generic;

namespace Office.Spreadsheet.Expressions
{
	internal static class ExpressionHelper
	{
		/// <summary>
		/// The expression and every expression inside it, parents before their parts.
		/// </summary>
		internal static IEnumerable<Expression> GetAllExpressions(Expression expression)
		{
			yield return expression;
			foreach (Expression sub in expression.GetSubExpressions())
				foreach (Expression inner in GetAllExpressions(sub))
					yield return inner;
		}
	}
}
