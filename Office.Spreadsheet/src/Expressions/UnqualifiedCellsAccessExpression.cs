/*
 * Qualification is sealed and always handed to RangeQualifiedExpression, so subclasses can return
 * only a CellEnumeratorExpression from it.
 */
using Office.Spreadsheet.Parsing;

namespace Office.Spreadsheet.Expressions
{
    abstract class UnqualifiedCellsAccessExpression : NotQualifiedExpression
    {
        public sealed override Expression QualifiedExpression(RangeFactory factory)
        {
            return RangeQualifiedExpression(factory);
        }

        public abstract CellEnumeratorExpression RangeQualifiedExpression(RangeFactory factory);
    }
}
