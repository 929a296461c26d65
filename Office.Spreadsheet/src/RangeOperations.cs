/*
 * Copies parts of a worksheet range. RangeToWorkbook builds a standalone document that holds a
 * snapshot of a range, and CopyCells maps source cells onto destination cells at a fixed offset,
 * leaving the per-cell work to a caller-supplied action. The snapshot workbook has undo off and
 * manual calculation. It receives values, styles, formulas, column widths and row heights at their
 * original addresses, plus any tables lying wholly inside the range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Office.Spreadsheet {
    using S = Office.Spreadsheet;
    
    internal class RangeOperations {
        internal static SpreadsheetDocument RangeToWorkbook(Range range) {
            // The new document shares the source document's Context.
            var doc = new SpreadsheetDocument(range.Worksheet.Workbook.Document.Context);
            var workbook = new Workbook(doc) { UndoEnabled = false };
            doc.Workbook = workbook;
            workbook.CalculationProperties.CalculationMode = CalculationMode.Manual;
            var sourceWorksheet = range.Worksheet;
            var worksheet = new Worksheet(workbook, sourceWorksheet.Name);
            foreach(var cell in range.GetNonEmptyCells()) {
                // Addresses are not shifted, so a cell copied from C5 is still at C5 in the
                // snapshot.
                var newCell = worksheet[cell.Address];
                newCell.Value = cell.Value;
                newCell.SetStyleRecordSafe(cell.StyleRecord);
                if(cell.Formula != null) newCell.Formula = cell.Formula;
            }
            // Only columns with a style or an explicit width are copied. For a styled column
            // without a width, a null CharacterWidth is assigned.
            foreach(var col in range.GetNonEmptyColumns().Where(c => c.StyleRecord != null || c.CharacterWidth.HasValue)) {
                var newColumn = worksheet.Columns[col.Index];
                if(col.StyleRecord != null) {
                    newColumn.SetStyleRecordSafe(col.StyleRecord);
                }
                newColumn.CharacterWidth = col.CharacterWidth;
            }
            foreach(var row in range.GetNonEmptyRows().Where(r => r.StyleRecord != null || r.Height.HasValue)) {
                var newRow = worksheet.Rows[row.Index];
                if(row.StyleRecord != null) {
                    newRow.SetStyleRecordSafe(row.StyleRecord);
                }
                newRow.Height = row.Height;
            }
            // Tables only partly inside the range are dropped. The zero offset keeps each kept
            // table at its original address.
            var tables = new List<Table>(range.Worksheet.Tables).FindAll(t => range.Contains(t.Range));
            foreach(var table in tables) {
                var newRange = table.SimpleRange.ProjectedSimple(worksheet, new CellRelativeAddress(0, 0));
                worksheet.AddTable(newRange, table.Style);
            }
            worksheet.Selection = range.Projected(worksheet);
            workbook.Sheets.Add(worksheet);
            // The other sheets come back only as empty, same-named placeholders after the copied
            // sheet, so the copied sheet is always first.
            foreach(var ws in sourceWorksheet.Workbook.Sheets.OfType<Worksheet>().Where(ws => ws != sourceWorksheet)) {
                workbook.Sheets.Add(new Worksheet(workbook, ws.Name));
            }
            return doc;
        }

        internal static void CopyCells( Range source, Range destination, BinaryAction<Cell, Cell> fn ) {
            // The offset between the two top-left corners. For example, a source at B2 and a
            // destination at D5 give two columns and three rows, so C3 maps to E6.
            CellRelativeAddress rel = destination.Address.TopLeft - source.Address.TopLeft;
            // A full range is copied only into a destination of the same range type. The
            // destination's content is cleared first, then only non-empty source cells are passed
            // to fn.
            if ( source is FullRange ) {
                if ( destination.GetType() != source.GetType() ) return;
                foreach ( var cell in destination.GetNonEmptyCells() ) {
                    cell.ClearContent();
                }
                foreach ( var cell in source.GetNonEmptyCells() ) {
                    fn( cell, destination.Worksheet[cell.Address + rel] );
                }
            } else {
                // Every cell is visited here, empty ones included, so fn also sees blanks and can
                // overwrite destination content with them.
                foreach ( var cell in source.GetAllCells() ) {
                    fn( cell, destination.Worksheet[cell.Address + rel] );
                }
            }

        }
    }
}
