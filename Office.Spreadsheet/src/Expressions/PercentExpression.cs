/*
 * Postfix percent operator: evaluates the inner expression, brings the result to a number and
 * divides it by 100. It prints as the inner text followed by %, and wraps the transposed or offset
 * inner expression in a new PercentExpression.
 */
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.Expressions
{
    internal class PercentExpression : UnaryExpressionBase
    {
        public PercentExpression(Expression inner) : base(inner) { }

        public override string GetText(TextContext context)
        {
            return Inner.GetText(context) + "%";
        }

        internal override Expression Transposed(Cell target)
        {
            return new PercentExpression(Inner.Transposed(target));
        }

        protected override object GetObjectImp(EvaluationContext context)
        {
            // A null inner value counts as zero, so a percent of an empty cell gives 0, and TRUE
            // becomes 1 and then 0.01.
            object innerValue = Inner.GetValue(context) ?? 0d;
            if (innerValue is Error) return innerValue;
            if (innerValue is System.DateTime)
            {
                innerValue = context.Worksheet.Workbook.DateTimeToDouble((System.DateTime)innerValue);
            }
            if (innerValue is bool)
            {
                innerValue = ((bool)innerValue) ? 1d : 0d;
            }
            if (innerValue is double)
            {
                return ((double)innerValue) / 100d;
            }
            // Text is not parsed as a number here; it gives the value error.
            return Errors.ValueError;
        }

        public override Expression Offset(CellRelativeAddress a)
        {
            return new PercentExpression(Inner.Offset(a));
        }
    }
}
