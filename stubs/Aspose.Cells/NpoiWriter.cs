// Stand-in helper, written for this project: hands a Workbook on to NPOI, as xlsx (XSSF) or xls (HSSF),
// and writes it to a stream.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Cells.Tables;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using NpoiUnderline = NPOI.SS.UserModel.FontUnderlineType;

namespace Aspose.Cells
{
    internal class NpoiWriter
    {
        private const int MaxColumnWidth = 255 * 256;
        private readonly IWorkbook _book;
        private readonly bool _xlsx;
        private readonly Dictionary<string, ICellStyle> _styles = new Dictionary<string, ICellStyle>();
        private readonly Dictionary<string, IFont> _fonts = new Dictionary<string, IFont>();
        private int _tableCount;

        private NpoiWriter(bool xlsx)
        {
            _xlsx = xlsx;
            _book = xlsx ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
        }

        public static void Write(Workbook workbook, bool xlsx, Stream stream)
        {
            var writer = new NpoiWriter(xlsx);
            foreach (Worksheet sheet in workbook.Worksheets)
            {
                writer.WriteSheet(sheet);
            }
            writer._book.Write(stream, true);
        }

        private void WriteSheet(Worksheet source)
        {
            var sheet = _book.CreateSheet(source.Name);
            var cells = source.Cells;
            foreach (var column in cells.Columns.All)
            {
                if (column.WidthPixels.HasValue)
                {
                    // Stored widths count characters of 7 pixels, the default font's digit width.
                    sheet.SetColumnWidth(column.Index, System.Math.Min(MaxColumnWidth, column.WidthPixels.Value * 256 / 7));
                }
                if (column.HasStyle)
                {
                    sheet.SetDefaultColumnStyle(column.Index, GetStyle(column.Style));
                }
            }
            foreach (var height in cells.RowHeights)
            {
                GetRow(sheet, height.Key).HeightInPoints = height.Value * 72f / 96f;
            }
            foreach (var cell in cells.All)
            {
                WriteCell(GetRow(sheet, cell.Row).CreateCell(cell.Column), cell);
            }
            foreach (var merge in cells.Merges)
            {
                sheet.AddMergedRegion(new CellRangeAddress(merge[0], merge[2], merge[1], merge[3]));
            }
            foreach (var link in source.Hyperlinks.All)
            {
                WriteHyperlink(sheet, link);
            }
            // The xls format that NPOI writes has no tables: there the ranges stay plain cells.
            if (_xlsx)
            {
                foreach (var table in source.ListObjects.All)
                {
                    WriteTable((XSSFSheet)sheet, table);
                }
            }
        }

        private static IRow GetRow(ISheet sheet, int index)
        {
            return sheet.GetRow(index) ?? sheet.CreateRow(index);
        }

        private void WriteCell(ICell target, Cell source)
        {
            target.CellStyle = GetStyle(source.Style);
            var value = source.Value;
            if (value == null)
            {
                return;
            }
            if (value is bool)
            {
                target.SetCellValue((bool)value);
            }
            else if (value is System.DateTime)
            {
                target.SetCellValue((System.DateTime)value);
            }
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
                     || value is long || value is ulong || value is float || value is double || value is decimal)
            {
                target.SetCellValue(System.Convert.ToDouble(value));
            }
            else if (source.Runs.Count == 0)
            {
                target.SetCellValue(source.Text);
            }
            else
            {
                var text = source.Text;
                var rich = _xlsx ? (IRichTextString)new XSSFRichTextString(text) : new HSSFRichTextString(text);
                foreach (var run in source.Runs)
                {
                    // Runs that reach past the text are cut at its end.
                    var start = System.Math.Max(0, run.StartIndex);
                    var end = System.Math.Min(text.Length, run.StartIndex + run.Length);
                    if (start < end)
                    {
                        rich.ApplyFont(start, end, GetFont(run.Font));
                    }
                }
                target.SetCellValue(rich);
            }
        }

        private void WriteHyperlink(ISheet sheet, Hyperlink link)
        {
            var address = link.Address ?? "";
            HyperlinkType type;
            if (address.Contains("://") || address.StartsWith("mailto:"))
            {
                type = HyperlinkType.Url;
            }
            else if (address.Contains("!"))
            {
                type = HyperlinkType.Document;
            }
            else
            {
                type = HyperlinkType.File;
                // Relative file links are stored as URIs, which separate folders with '/'.
                address = address.Replace('\\', '/');
            }
            var target = _book.GetCreationHelper().CreateHyperlink(type);
            target.Address = address;
            var xssfLink = target as XSSFHyperlink;
            // The xls format's links carry no screen tip.
            if (xssfLink != null && !string.IsNullOrEmpty(link.ScreenTip))
            {
                xssfLink.Tooltip = link.ScreenTip;
            }
            var cell = GetRow(sheet, link.Area.StartRow).GetCell(link.Area.StartColumn) ?? GetRow(sheet, link.Area.StartRow).CreateCell(link.Area.StartColumn);
            cell.Hyperlink = target;
            target.LastRow = link.Area.EndRow;
            target.LastColumn = link.Area.EndColumn;
        }

        private void WriteTable(XSSFSheet sheet, ListObject source)
        {
            var table = sheet.CreateTable();
            _tableCount++;
            table.Name = "Table" + _tableCount;
            table.DisplayName = "Table" + _tableCount;
            table.SetCellReferences(new AreaReference(new CellReference(source.StartRow, source.StartColumn),
                new CellReference(source.EndRow, source.EndColumn), NPOI.SS.SpreadsheetVersion.EXCEL2007));
            table.StyleName = source.TableStyleType.ToString();
            var ct = table.GetCTTable();
            ct.id = (uint)_tableCount;
            ct.tableStyleInfo.showRowStripes = source.ShowTableStyleRowStripes;
            ct.tableStyleInfo.showColumnStripes = source.ShowTableStyleColumnStripes;
            // Table columns need distinct, non-empty names, and a header cell must hold its column's
            // name; an empty or repeated header gets a made-up name in its cell.
            var names = new HashSet<string>();
            for (var col = source.StartColumn; col <= source.EndColumn; col++)
            {
                var name = "Column" + (col - source.StartColumn + 1);
                if (source.ShowHeaderRow)
                {
                    var header = GetRow(sheet, source.StartRow).GetCell(col) ?? GetRow(sheet, source.StartRow).CreateCell(col);
                    var text = header.CellType == CellType.String ? header.StringCellValue : header.ToString();
                    name = string.IsNullOrEmpty(text) ? name : text;
                    for (var n = 2; names.Contains(name); n++)
                    {
                        name = text + n;
                    }
                    if (name != text)
                    {
                        header.SetCellValue(name);
                    }
                }
                names.Add(name);
                table.CreateColumn(name);
            }
            if (!source.ShowHeaderRow)
            {
                ct.headerRowCount = 0;
            }
        }

        private ICellStyle GetStyle(Style source)
        {
            ICellStyle style;
            if (_styles.TryGetValue(source.Key, out style))
            {
                return style;
            }
            style = _book.CreateCellStyle();
            style.SetFont(GetFont(source.Font));
            style.DataFormat = (short)source.Number;
            style.WrapText = source.IsTextWrapped;
            switch (source.HorizontalAlignment)
            {
                case TextAlignmentType.Left:
                    style.Alignment = HorizontalAlignment.Left;
                    break;
                case TextAlignmentType.Justify:
                    style.Alignment = HorizontalAlignment.Justify;
                    break;
                default:
                    style.Alignment = HorizontalAlignment.General;
                    break;
            }
            switch (source.VerticalAlignment)
            {
                case TextAlignmentType.Top:
                    style.VerticalAlignment = VerticalAlignment.Top;
                    break;
                case TextAlignmentType.Justify:
                    style.VerticalAlignment = VerticalAlignment.Justify;
                    break;
                default:
                    style.VerticalAlignment = VerticalAlignment.Bottom;
                    break;
            }
            _styles.Add(source.Key, style);
            return style;
        }

        private IFont GetFont(Font source)
        {
            IFont font;
            if (_fonts.TryGetValue(source.Key, out font))
            {
                return font;
            }
            font = _book.CreateFont();
            font.FontName = source.Name;
            font.FontHeightInPoints = source.Size;
            font.IsBold = source.IsBold;
            font.IsItalic = source.IsItalic;
            font.Underline = source.Underline == FontUnderlineType.Single ? NpoiUnderline.Single
                : source.Underline == FontUnderlineType.DoubleAccounting ? NpoiUnderline.DoubleAccounting
                : NpoiUnderline.None;
            if (!source.Color.IsEmpty)
            {
                var c = source.Color;
                if (_xlsx)
                {
                    var xssfFont = (XSSFFont)font;
                    xssfFont.SetColor(new XSSFColor(new[] { c.R, c.G, c.B }));
                    // The format stores colors as ARGB; NPOI keeps only RGB.
                    xssfFont.GetCTFont().GetColorArray(0).rgb = new byte[] { 255, c.R, c.G, c.B };
                }
                else
                {
                    font.Color = ((HSSFWorkbook)_book).GetCustomPalette().FindSimilarColor(c.R, c.G, c.B).Indexed;
                }
            }
            _fonts.Add(source.Key, font);
            return font;
        }
    }
}
