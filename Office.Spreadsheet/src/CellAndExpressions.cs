/*
 * Pairs one cell with a sequence of expressions in a read-only holder. The constructor keeps the
 * given sequence object itself, so a lazy sequence is evaluated only when Expressions is
 * enumerated.
 */
using System.Collections.Generic;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet
{
    internal class CellAndExpressions
    {
        private readonly Cell _cell;
        private readonly IEnumerable<Expression> _expressions;

        public CellAndExpressions(Cell cell, IEnumerable<Expression> expressions)
        {
            _cell = cell;
            _expressions = expressions;
        }
        public Cell Cell
        {
            get { return _cell; }
        }
        public IEnumerable<Expression> Expressions
        {
            get { return _expressions; }
        }
    }
}
