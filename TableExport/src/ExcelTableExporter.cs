/*
 * Writes a table to an .xlsx workbook with one worksheet. Column titles go in the title row and
 * data rows go below it. Columns are autofitted, clamped to a pixel range and styled, and then the
 * whole range becomes a styled Excel table. Duplicate titles get numbered suffixes.
 */
using System.Collections.Generic;
using System.Linq;
using Aspose.Cells;
using Aspose.Cells.Tables;
using Components.TableView.Model;
using Utils.Data;

namespace TableExport
{
    public class ExcelTableExporter : Exporter
    {
        /// <summary>
        /// Aspose row indices are zero-based, so titles land in the second sheet row and data
        /// starts in the third.
        /// </summary>
        private const int TITLE_ROW_INDEX = 1;
        private const int CONTENT_START_INDEX = TITLE_ROW_INDEX + 1;
        private const int MAX_COL_WIDTH = 400;
        private const int MIN_COL_WIDTH = 70;

        /// <summary>
        /// This is a lazy iterator, so it is re-run each time it is enumerated rather than stored
        /// as a list.
        /// </summary>
        private readonly IEnumerable<string> _columnNames;

        public ExcelTableExporter(IReadOnlyTable table)
            : base(table)
        {
            _columnNames = GetUniqueColumnNames(Columns.Select(c => c.Title));
        }

        /// <summary>
        /// Repeats of a title get " #n", where n counts how often that title has appeared so far.
        /// For example, A, A, B, A yields A, A #2, B, A #3. The first occurrence keeps its plain
        /// name.
        /// </summary>
        private static IEnumerable<string> GetUniqueColumnNames(IEnumerable<string> titles)
        {
            var title2TitleCount = new Dictionary<string, int>();
            foreach (var title in titles)
            {
                if (title2TitleCount.ContainsKey(title))
                {
                    var count = title2TitleCount[title] + 1;
                    title2TitleCount[title] = count;
                    var currentTitle = string.Format("{0} #{1}", title, count);
                    yield return currentTitle;
                    continue;
                }
                title2TitleCount.Add(title, 1);
                yield return title;
            }
        }

        protected override void Save(string path)
        {
            var license = new License();
            license.SetLicense("Aspose.Cells.lic");
            var excel = new Workbook();
            // remove default sheet
            excel.Worksheets.Clear();
            var sheet = excel.Worksheets.Insert(0, SheetType.Worksheet);

            // Rows are written before the titles so that the autofit in WriteColumns sizes each
            // column over its data as well as its title. SetTable runs last so the table covers
            // both.
            WriteRows(sheet);
            WriteColumns(sheet);
            SetTable(sheet);
            var options = new OoxmlSaveOptions(SaveFormat.Xlsx)
            {
                ExportCellName = true
            };
            excel.Save(path, options);
        }

        private void WriteRows(Worksheet sheet)
        {
            var rowIndex = CONTENT_START_INDEX;
            foreach (var row in Rows)
            {
                WriteRow(sheet, row, rowIndex++);
            }
        }

        private static void WriteRow(Worksheet sheet, Row row, int rowIndex)
        {
            var cellIndex = 0;
            var texts = row.Cells.Select(c => TextOperations.ReplaceUnprintableCharacters(c.Text));
            foreach (var text in texts)
            {
                // Cells are placed left to right from column 0, in the same order as the titles.
                sheet.Cells[rowIndex, cellIndex++].PutValue(text);
            }
        }

        private void WriteColumns(Worksheet sheet)
        {
            var cellIndex = 0;
            var cells = sheet.Cells;
            foreach (var column in _columnNames)
            {
                cells[TITLE_ROW_INDEX, cellIndex].PutValue(column);
                sheet.AutoFitColumn(cellIndex);

                // The autofitted width is clamped to between 70 and 400 pixels. For example, 520
                // becomes 400 and 30 becomes 70.
                var width = cells.GetColumnWidthPixel(cellIndex);
                if (width > MAX_COL_WIDTH)
                {
                    cells.SetColumnWidthPixel(cellIndex, MAX_COL_WIDTH);
                }

                if (width < MIN_COL_WIDTH)
                {
                    cells.SetColumnWidthPixel(cellIndex, MIN_COL_WIDTH);
                }

                // The style is applied to the whole column, so every cell is top-aligned,
                // justified and wrapped. With StyleFlag.All, every style attribute is applied.
                var cellsColumn = cells.Columns[cellIndex];
                var style = cellsColumn.Style;
                var styleFlag = new StyleFlag { All = true };
                style.VerticalAlignment = TextAlignmentType.Top;
                style.HorizontalAlignment = TextAlignmentType.Justify;
                style.IsTextWrapped = true;
                cellsColumn.ApplyStyle(style, styleFlag);

                cellIndex++;
            }
        }

        private static void SetTable(Worksheet sheet)
        {
            // The table's end row is derived from the sheet's row count offset by
            // CONTENT_START_INDEX, and its end column from the column count.
            var lastRow = sheet.Cells.Rows.Count - 1 + CONTENT_START_INDEX;
            var lastCol = sheet.Cells.Columns.Count - 1;
            // The true argument makes the first row of the range, the title row, the table's
            // header.
            sheet.ListObjects.Add(TITLE_ROW_INDEX, 0, lastRow, lastCol, true);
            // The sheet is new, so the table just added is the only list object, at index 0.
            var tbl = sheet.ListObjects[0];

            tbl.TableStyleType = TableStyleType.TableStyleMedium9;
            tbl.ShowTableStyleColumnStripes = false;
            tbl.ShowTableStyleRowStripes = false;
        }
    }
}
