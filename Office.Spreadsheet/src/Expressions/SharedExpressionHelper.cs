/*
 * Collects the distinct shared expressions that cells point to, and gives a cell back its own copy
 * of the expression it shared.
 */
namespace Office.Spreadsheet.Expressions
{
	using Office.Spreadsheet.Collections;

	internal static class SharedExpressionHelper
	{
		internal static Hashset<SharedExpression> GetSharedFormulas(Range range)
		{
			return GetSharedFormulas(range.GetNonEmptyCells());
		}

		internal static Hashset<SharedExpression> GetSharedFormulas(System.Collections.Generic.IEnumerable<Cell> cells)
		{
			var result = new Hashset<SharedExpression>();
			// Cells without a shared reference are skipped, and each shared expression is added
			// once no matter how many cells use it.
			foreach (var cell in cells)
			{
				var expRef = cell.Expression as SharedExpressionReference;
				if (expRef != null)
					if (!result.ContainsKey(expRef.SharedExpression))
						result.Add(expRef.SharedExpression);
			}
			return result;
		}

		internal static void Unshare(Cell cell)
		{
			var expRef = cell.Expression as SharedExpressionReference;
			cell.Expression = expRef.ActualExpression;
		}
	}
}
