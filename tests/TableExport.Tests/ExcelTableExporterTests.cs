using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Components.TableView.Model;
using NPOI.XSSF.UserModel;
using Xunit;

namespace TableExport.Tests
{
    public class ExcelTableExporterTests : IDisposable
    {
        private readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");

        private class Table : IReadOnlyTable
        {
            public IEnumerable<Column> Columns { get; set; }
            public IEnumerable<Row> Rows { get; set; }
        }

        private static Row MakeRow(params object[] values)
        {
            var row = new Row();
            row.Cells.AddRange(values.Select(v => new Cell(v)));
            return row;
        }

        public void Dispose()
        {
            File.Delete(_path);
        }

        [Fact]
        public void SaveSafly_WritesHeadersInRowOneAndTheRowsBelowAsOneStyledTable()
        {
            var table = new Table
            {
                Columns = new[] { new Column("Name"), new Column("Name"), new Column("Size") },
                Rows = new[] { MakeRow("a.txt", "b\u0001c", 12L), MakeRow("d.txt", "", 3L) }
            };

            new ExcelTableExporter(table).SaveSafly(_path);

            using (var stream = File.OpenRead(_path))
            {
                var sheet = (XSSFSheet)new XSSFWorkbook(stream).GetSheetAt(0);
                // Row 0 stays empty; a repeated title gets a running number.
                Assert.Null(sheet.GetRow(0));
                Assert.Equal(new[] { "Name", "Name #2", "Size" }, sheet.GetRow(1).Cells.Select(c => c.StringCellValue));
                // Cells are written as their text, control characters as spaces.
                Assert.Equal(new[] { "a.txt", "b c", "12" }, sheet.GetRow(2).Cells.Select(c => c.StringCellValue));
                Assert.Equal(new[] { "d.txt", "", "3" }, sheet.GetRow(3).Cells.Select(c => c.StringCellValue));

                var style = sheet.GetRow(2).GetCell(0).CellStyle;
                Assert.True(style.WrapText);
                Assert.Equal(NPOI.SS.UserModel.VerticalAlignment.Top, style.VerticalAlignment);
                var width = sheet.GetColumnWidth(0) * 7 / 256;
                Assert.InRange(width, 70, 400);

                var excelTable = sheet.GetTables().Single();
                Assert.Equal("TableStyleMedium9", excelTable.StyleName);
                Assert.Equal(1, excelTable.StartRowIndex);
                Assert.Equal(new[] { "Name", "Name #2", "Size" }, excelTable.GetColumns().Select(c => c.Name));
            }
        }
    }
}
