/*
 * Base for expressions that a RangeFactory turns into a qualified Expression.
 */
namespace Office.Spreadsheet.Expressions
{
	using Parsing;

	internal abstract class UnqualifiedExpressionBase
	{
		public abstract Expression QualifiedExpression(RangeFactory factory);
	}
}
