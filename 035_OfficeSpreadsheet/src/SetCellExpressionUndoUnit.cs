/*
 * Undo unit that captures a cell's expression and value when constructed and, in Do, puts both
 * back onto that cell, expression first.
 */
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet
{
    class SetCellExpressionUndoUnit : CellUndoUnit
    {
        readonly Expression expression;
        readonly object Value;

        public SetCellExpressionUndoUnit(Cell target) : base(target)
        {
            expression = target.Expression;
            Value = target.Value;
        }

        public override void Do()
        {
            _target.SetExpression(expression);
            _target.SetValue(Value);
        }
    }
}
