/*
 * Base for expressions with one operand: the operand is the only sub-expression and its precedents
 * are passed through unchanged, so subclasses add just their own evaluation and text.
 */
using System.Collections.Generic;

namespace Office.Spreadsheet.Expressions
{
    internal abstract class UnaryExpressionBase : Expression
    {
        private readonly Expression _inner;
        protected Expression Inner { get { return _inner; } }
        protected UnaryExpressionBase(Expression inner)
        {
            _inner = inner;
        }

        public override IEnumerable<Expression> GetSubExpressions()
        {
            yield return Inner;
        }

        public override IEnumerable<IDependencyNode> GetPrecedents(EvaluationContext context)
        {
            return Inner.GetPrecedents(context);
        }
    }
}
