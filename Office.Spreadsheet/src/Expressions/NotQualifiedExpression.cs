/*
 * Adds no members; subclasses inherit UnqualifiedExpressionBase unchanged through it.
 */
namespace Office.Spreadsheet.Expressions
{
	abstract class NotQualifiedExpression : UnqualifiedExpressionBase
	{
	}
}
