/*
 * Keeps a cell reference parsed without a sheet name and turns it into a full expression only when
 * a RangeFactory is given.
 */
using Office.Spreadsheet.Parsing;

namespace Office.Spreadsheet.Expressions
{
    internal class UnqualifiedCellReferenceExpression : NotQualifiedExpression
    {
        private readonly CellReferenceToken _reference;

        public UnqualifiedCellReferenceExpression(CellReferenceToken reference)
        {
            _reference = reference;
        }

        public override Expression QualifiedExpression(RangeFactory factory)
        {
            return factory.GetCellReferenceExpression(_reference);
        }
    }
}
