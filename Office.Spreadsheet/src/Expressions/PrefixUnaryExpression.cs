/*
 * Represents a prefix plus or minus applied to one inner expression. Offsetting and transposing
 * rebuild the node around the transformed inner expression, and the text is the sign followed by
 * the inner text. Evaluation treats a null operand as 0. An array operand is wrapped so each
 * element is evaluated on demand, while a single value goes through the shared static evaluate at
 * once.
 */
using System;
using System.Collections.Generic;

namespace Office.Spreadsheet.Expressions {
    class PrefixUnaryExpression : UnaryExpressionBase {
        readonly UnaryOperatorType _operator;

        public PrefixUnaryExpression(UnaryOperatorType op, Expression exp) : base(exp) {
            _operator = op;
        }

        public override Expression Offset(CellRelativeAddress a) {
            return new PrefixUnaryExpression(_operator, Inner.Offset(a));
        }

        internal override Expression Transposed(Cell target) { return new PrefixUnaryExpression(_operator, Inner.Transposed(target)); }
        public override string GetText(TextContext context) {
            var innerText = Inner.GetText(context);
            switch (_operator) {
                case UnaryOperatorType.Add: return "+" + innerText;
                case UnaryOperatorType.Subtract: return "-" + innerText;
                default: throw new InvalidOperationException();
            }
        }

        protected override object GetObjectImp(EvaluationContext context) {
            // A null inner value becomes 0d, so negating an empty operand gives a zero rather than
            // null.
            var val = Inner.GetValue(context) ?? 0d;
            if (val is IArray)
                return new UnaryExpresionArray(_operator, context, (IArray)val);
            return evaluate(_operator, context, val);
        }

        static object evaluate(UnaryOperatorType operatorType, EvaluationContext context, object val) {
            if (val is Error) return val;
            if (val is DateTime)
                val = context.Worksheet.Workbook.DateTimeToDouble((DateTime)val);


            double inner; ;
            switch (operatorType) {
                case UnaryOperatorType.Add: return val;
                case UnaryOperatorType.Subtract:
                    inner = Convert.ToDouble(val);
                    return -inner;

                default: throw new InvalidOperationException();
            }
        }



        /// <summary>
        /// This array view computes and caches nothing. Each enumeration or indexer read evaluates
        /// the element again, using the context captured at creation. The indexer passes the
        /// element through ArrayExpressionHelper.AccessCell before evaluating it.
        /// </summary>
        class UnaryExpresionArray : IArray {
            readonly UnaryOperatorType _operatorType;
            readonly EvaluationContext _context;
            readonly IArray _array;
            public UnaryExpresionArray(UnaryOperatorType operatorType, EvaluationContext context, IArray array) {
                _operatorType = operatorType;
                _context = context;
                _array = array;
            }

            public IEnumerator<object> GetEnumerator() {
                foreach (var item in _array)
                    yield return evaluate(_operatorType, _context, item);
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return GetEnumerator();
            }

            public object this[int row, int column] { get { return evaluate(_operatorType, _context, ArrayExpressionHelper.AccessCell(_array[row, column])); } }
            public int RowCount { get { return _array.RowCount; } }
            public int ColumnCount { get { return _array.ColumnCount; } }
        }
    }
}
