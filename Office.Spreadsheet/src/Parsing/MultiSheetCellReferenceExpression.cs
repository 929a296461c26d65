/*
 * Applies one cell reference token to every worksheet in a list. Precedents yield the projected
 * cell on each sheet. Evaluation collects those cells, moved by the context offset, into one
 * composite range. Text and transposition read only the first worksheet, so the list must hold at
 * least one sheet. Offset and Transposed return new instances that share the same worksheet list.
 */
using System;
using System.Collections.Generic;
using Office.Spreadsheet.Expressions;
using System.Collections;
using Office.Spreadsheet.Parsing;

namespace Office.Spreadsheet.Parsing
{
    internal class MultiSheetCellReferenceExpression : MultiSheetExpression
    {
        private readonly CellReferenceToken _token;
        public MultiSheetCellReferenceExpression(List<Worksheet> worksheets, CellReferenceToken token)
            : base(worksheets)
        {
            _token = token;
        }

        public override IEnumerable<Expression> GetSubExpressions()
        {
            yield break;
        }

        public override string GetText(TextContext context)
        {
            return WorksheetsText + "!" + _worksheets[0].Workbook.NamingConvention.GetText(_token);
        }

        public override IEnumerable<IDependencyNode> GetPrecedents(EvaluationContext context)
        {
            foreach (var worksheet in _worksheets)
                yield return _token.Project(worksheet).Cell;
        }

        /// <summary>
        /// The cell on every sheet, as one range of several parts.
        /// </summary>
        protected internal override ICellEnumerator GetCellsValue(EvaluationContext context)
        {
            var cells = new List<SimpleRange>();
            foreach (var worksheet in _worksheets)
                cells.Add(new SingleCellRange(_token.Project(worksheet).Offset(context.Offset).Cell));
            return new CompositeRange(cells);
        }

        /// <summary>
        /// The unlocked parts of the cell move; the sheets stay.
        /// </summary>
        public override Expression Offset(CellRelativeAddress a)
        {
            // A locked part keeps its value. For example, unlocked row 3 with an offset row of 2
            // gives row 5, while a locked row stays 3.
            int row = _token.LockRow ? _token.Row : _token.Row + a.Row;
            int column = _token.LockColumn ? _token.Column : _token.Column + a.Column;
            return new MultiSheetCellReferenceExpression(_worksheets, new CellReferenceToken(row, _token.LockRow, column, _token.LockColumn));
        }

        /// <summary>
        /// The offset from the target is mirrored across the diagonal, as for a cell reference.
        /// </summary>
        internal override Expression Transposed(Cell target)
        {
            CellRelativeAddress diff = _token.Project(_worksheets[0]).Cell.Address - target.Address;
            // With diff of row 2, column 5, the swapped address minus diff is row 3, column −3, so
            // the cell lands at row 5, column 2 from the target. Locked parts do not move.
            return Offset(new CellRelativeAddress(diff.Column, diff.Row) - diff);
        }
    }

    internal class InternalParsingException : ApplicationException
    {
        public InternalParsingException()
            : base()
        {
        }
    }
}
