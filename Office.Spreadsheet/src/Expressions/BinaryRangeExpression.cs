/*
 * Base for expressions that join two operands into one set of cells. Evaluation, offsetting and
 * the dependency walk all go through Left and Right. A subclass supplies only CreateCellsValue,
 * which merges the two evaluated cell enumerators, and CreateExpression, which rebuilds the same
 * kind of node from shifted operands.
 */
using System.Collections.Generic;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.Expressions
{
    internal abstract class BinaryRangeExpression : CellEnumeratorExpression
    {
        private readonly Expression _left;
        private readonly Expression _right;

        protected abstract Expression CreateExpression(CellEnumeratorExpression left, CellEnumeratorExpression right);

        protected BinaryRangeExpression(Expression left, Expression right)
        {
            _left = left;
            _right = right;
        }

        public override Worksheet Worksheet
        {
            get
            {
                // The sheet comes from the first operand that is itself a cell enumerator
                // expression, left before right; if neither is, the getter throws.
                if (Left is CellEnumeratorExpression) return ((CellEnumeratorExpression)Left).Worksheet;
                if (Right is CellEnumeratorExpression) return ((CellEnumeratorExpression)Right).Worksheet;
                throw new System.NotImplementedException();
            }
        }

        protected abstract ICellEnumerator CreateCellsValue(ICellEnumerator enumerator, ICellEnumerator cellEnumerator);

        public Expression Left
        {
            get { return _left; }
        }

        public Expression Right
        {
            get { return _right; }
        }

        public sealed override IEnumerable<Expression> GetSubExpressions()
        {
            yield return Left;
            yield return Right;
        }



        public sealed override Expression Offset(CellRelativeAddress a)
        {
            // Each shifted operand is cast back to CellEnumeratorExpression, so an operand whose
            // Offset returns another kind of expression makes this throw an invalid cast
            // exception.
            return CreateExpression((CellEnumeratorExpression)Left.Offset(a), (CellEnumeratorExpression)Right.Offset(a));
        }
        public override IEnumerable<IDependencyNode> GetPrecedents(EvaluationContext context)
        {
            // Yields lazily, left precedents before right ones, and a node referenced by both
            // sides appears twice.
            foreach (IDependencyNode child in Left.GetPrecedents(context))
            {
                yield return child;
            }
            foreach (IDependencyNode child in Right.GetPrecedents(context))
            {
                yield return child;
            }
        }



        protected internal sealed override ICellEnumerator GetCellsValue(EvaluationContext context)
        {
            object left = Left.GetObject(context);
            object right = Right.GetObject(context);
            // Error values are rethrown as exceptions with the left side checked first, so when
            // both sides are errors the left one wins.
            if (left is Error)
            {
                throw new ErrorException((Error)left);
            }
            if (right is Error)
            {
                throw new ErrorException((Error)right);
            }
            if (left is ICellEnumerator && right is ICellEnumerator)
            {
                return CreateCellsValue((ICellEnumerator)left, (ICellEnumerator)right);
            }
            // Any other operand value, such as a number or text, gives the value error.
            throw new ErrorException(Errors.ValueError);
        }
    }
}
