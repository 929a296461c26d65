using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet
{
    class SetCellExpressionUndoUnit : CellUndoUnit
    {
        readonly Expression expression;
        readonly object Value;
        readonly string typedFormula;

        /// <summary>
        /// Captures the formula, the text typed in manual mode and the value at construction, so
        /// create this before the cell changes.
        /// </summary>
        public SetCellExpressionUndoUnit(Cell target) : base(target)
        {
            expression = target.Expression;
            Value = target.Value;
            typedFormula = target.TypedFormula;
        }

        public override void Do()
        {
            _target.SetExpression(expression);
            // The value is set after the expression and so stays in place.
            _target.SetValue(Value);
            // The typed text comes back last, once setting the expression has recorded the text
            // as it stood for the redo.
            _target.TypedFormula = typedFormula;
        }
    }
}
