/*
 * Collects a run of length cells from a worksheet, starting at topLeft. For the Column direction
 * it steps down rows from topLeft and uses the column as Index. Otherwise it steps across columns
 * and uses the row. A length of zero or less leaves Cells empty.
 */
using System;
using System.Collections.Generic;

namespace Office.Spreadsheet {
    class PartialRowOrColumnRange {
        public readonly int Index;
        internal List<Cell> Cells = new List<Cell>();
        Worksheet worksheet;
        CellAddress topLeft;
        public PartialRowOrColumnRange(Worksheet worksheet, CellAddress topLeft, int length, RowOrColumn direction) {
            this.worksheet = worksheet;
            this.topLeft = topLeft;
            this.Index = direction == RowOrColumn.Column ? topLeft.Column : topLeft.Row;
            for (int i = 0; i < length; i++) {
                if (direction == RowOrColumn.Column)
                    Cells.Add(worksheet[topLeft + new CellRelativeAddress(i, 0)]);
                else
                    Cells.Add(worksheet[topLeft + new CellRelativeAddress(0, i)]);
            }
        }
        public IEnumerable<Cell> GetNonEmptyCells() { return Cells; }

    }
}
