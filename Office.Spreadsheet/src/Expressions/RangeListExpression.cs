/*
 * Builds a comma-joined list of two sub-expressions. Evaluation turns each operand's cells into a
 * range and pairs them in a RangeList, text output joins the operands' text with a comma, and
 * transposition rebuilds the list from the transposed operands.
 */
namespace Office.Spreadsheet.Expressions
{
    /// <summary>
    /// Represents an expression like "=SUM(A1,B1:B10)"
    /// </summary>
    class RangeListExpression : BinaryRangeExpression
    {
        public RangeListExpression(Expression left, Expression right)
            : base(left, right)
        {
        }

        protected override ICellEnumerator CreateCellsValue(ICellEnumerator left, ICellEnumerator right)
        {
            return new RangeList(left.ToRange(), right.ToRange());
        }

        public override string GetText(TextContext context)
        {          
            // No space follows the comma; for example, A1 and B1:B10 give "A1,B1:B10".
            return string.Format("{0},{1}", Left.GetText(context), Right.GetText(context));
        }

        protected override Expression CreateExpression(CellEnumeratorExpression left, CellEnumeratorExpression right)
        {
            return new RangeListExpression(left, right);
        }

        internal override Expression Transposed(Cell target)
        {
            // Both operands are transposed against the same target, and left stays before right.
            return new RangeListExpression(Left.Transposed(target), Right.Transposed(target));
        }
    }
}
