/*
 * Represents a reference to a named table with row and column accessors, and only produces text.
 * It reports no subexpressions or precedents and stays the same when transposed. Its text is the
 * table name followed by both accessors' ToString in brackets, as Name[row,column]. Evaluating or
 * offsetting it throws NotSupportedException.
 */
using System;
using System.Collections.Generic;

namespace Office.Spreadsheet.Expressions {
    class TableAccessExpression : Expression {
        readonly string _tableName;
        readonly MultiRowOrColumnAccessor _row, _column;


        public override IEnumerable<Expression> GetSubExpressions() {
            yield break;
        }

        public TableAccessExpression(string tableName, MultiRowOrColumnAccessor row, MultiRowOrColumnAccessor column) {
            _tableName = tableName;
            _row = row;
            _column = column;
        }

        internal override Expression Transposed(Cell target) { return this; }
        public override string GetText(TextContext context) { return _tableName + "[" + _row + "," + _column + "]"; }

        public override IEnumerable<IDependencyNode> GetPrecedents(EvaluationContext context) { yield break; }

        protected override object GetObjectImp(EvaluationContext context) {
            throw new NotSupportedException();
        }

        public override Expression Offset(CellRelativeAddress a) {
            throw new NotSupportedException();
        }
    }
}
