// Stand-in, written for this project, for the spreadsheet library's cell grid: the cells, columns and
// rows of one worksheet, kept in memory until the workbook is saved through NPOI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Cells
{
    public class Cell
    {
        private readonly List<FontSetting> _runs = new List<FontSetting>();
        private object _value;
        private Style _style;

        internal Cell(Cells owner, int row, int column)
        {
            Owner = owner;
            Row = row;
            Column = column;
        }

        internal Cells Owner { get; private set; }
        public int Row { get; private set; }
        public int Column { get; private set; }

        /// <summary>The A1-style name, e.g. B3 for row 2, column 1.</summary>
        public string Name
        {
            get { return CellsHelper.ColumnName(Column) + (Row + 1); }
        }

        public object Value
        {
            get { return _value; }
            set { PutValue(value); }
        }

        /// <summary>
        /// Stores the value as it is (text, number, date, bool). A text that begins with an apostrophe
        /// is marked as text by it: the apostrophe itself is not stored. A date in a cell of the General
        /// format gets the date-and-time format (22), or it would show as a bare number. Rich-text runs
        /// are dropped.
        /// </summary>
        public void PutValue(object value)
        {
            var text = value as string;
            if (text != null && text.StartsWith("'"))
            {
                value = text.Substring(1);
            }
            if (value is DateTime && Style.Number == 0)
            {
                var style = GetStyle();
                style.Number = 22;
                SetStyle(style);
            }
            _value = value;
            _runs.Clear();
        }

        internal bool HasStyle
        {
            get { return _style != null; }
        }

        internal Style Style
        {
            get { return _style ?? Owner.ColumnStyle(Column); }
        }

        public Style GetStyle()
        {
            return Style.Clone();
        }

        public void SetStyle(Style style)
        {
            _style = style.Clone();
        }

        /// <summary>
        /// The font of the characters from startIndex on; asking again for the same run gives the same
        /// setting, so its properties can be set one call at a time.
        /// </summary>
        public FontSetting Characters(int startIndex, int length)
        {
            var run = _runs.FirstOrDefault(r => r.StartIndex == startIndex && r.Length == length);
            if (run == null)
            {
                run = new FontSetting(startIndex, length, Style.Font.Clone());
                _runs.Add(run);
            }
            return run;
        }

        internal IList<FontSetting> Runs
        {
            get { return _runs; }
        }

        internal string Text
        {
            get { return _value == null ? "" : Convert.ToString(_value, System.Globalization.CultureInfo.CurrentCulture); }
        }
    }

    public class Column
    {
        private Style _style;

        internal Column(int index)
        {
            Index = index;
        }

        internal int Index { get; private set; }
        /// <summary>Width in pixels; null leaves the sheet's default width.</summary>
        internal int? WidthPixels { get; set; }
        internal bool HasStyle
        {
            get { return _style != null; }
        }

        /// <summary>A copy of the column's style; change it and hand it to ApplyStyle.</summary>
        public Style Style
        {
            get { return _style == null ? new Style() : _style.Clone(); }
        }

        internal Cells Owner { get; set; }

        /// <summary>
        /// With All set, the style becomes the column's style and replaces the style of every cell
        /// already in the column. Without it no part is flagged, so nothing changes.
        /// </summary>
        public void ApplyStyle(Style style, StyleFlag flag)
        {
            if (!flag.All)
            {
                return;
            }
            _style = style.Clone();
            foreach (var cell in Owner.All.Where(c => c.Column == Index))
            {
                cell.SetStyle(style);
            }
        }
    }

    public class ColumnCollection
    {
        private readonly Cells _owner;
        private readonly SortedDictionary<int, Column> _columns = new SortedDictionary<int, Column>();

        internal ColumnCollection(Cells owner)
        {
            _owner = owner;
        }

        /// <summary>Asking for a column adds it to the collection.</summary>
        public Column this[int index]
        {
            get
            {
                Column column;
                if (!_columns.TryGetValue(index, out column))
                {
                    column = new Column(index) { Owner = _owner };
                    _columns.Add(index, column);
                }
                return column;
            }
        }

        /// <summary>The columns that were asked for or given a width or style.</summary>
        public int Count
        {
            get { return _columns.Count; }
        }

        internal Column Find(int index)
        {
            Column column;
            return _columns.TryGetValue(index, out column) ? column : null;
        }

        internal IEnumerable<Column> All
        {
            get { return _columns.Values; }
        }
    }

    public class RowCollection
    {
        private readonly Cells _owner;

        internal RowCollection(Cells owner)
        {
            _owner = owner;
        }

        /// <summary>The rows that hold at least one cell.</summary>
        public int Count
        {
            get { return _owner.All.Select(c => c.Row).Distinct().Count(); }
        }
    }

    public class Cells : IEnumerable
    {
        private const int DefaultColumnWidthPixels = 64;

        private readonly SortedDictionary<long, Cell> _cells = new SortedDictionary<long, Cell>();
        private readonly Dictionary<int, int> _rowHeights = new Dictionary<int, int>();
        private readonly List<int[]> _merges = new List<int[]>();

        internal Cells()
        {
            Columns = new ColumnCollection(this);
            Rows = new RowCollection(this);
        }

        public ColumnCollection Columns { get; private set; }
        public RowCollection Rows { get; private set; }

        /// <summary>Asking for a cell creates it.</summary>
        public Cell this[int row, int column]
        {
            get
            {
                var key = ((long)row << 16) | (uint)column;
                Cell cell;
                if (!_cells.TryGetValue(key, out cell))
                {
                    cell = new Cell(this, row, column);
                    _cells.Add(key, cell);
                }
                return cell;
            }
        }

        /// <summary>The cells row by row; a snapshot, so cells may be changed while it is read.</summary>
        public IEnumerator GetEnumerator()
        {
            return All.ToList().GetEnumerator();
        }

        internal IEnumerable<Cell> All
        {
            get { return _cells.Values; }
        }

        public int GetColumnWidthPixel(int column)
        {
            var col = Columns.Find(column);
            return col != null && col.WidthPixels.HasValue ? col.WidthPixels.Value : DefaultColumnWidthPixels;
        }

        public void SetColumnWidthPixel(int column, int pixels)
        {
            Columns[column].WidthPixels = pixels;
        }

        public void SetRowHeightPixel(int row, int pixels)
        {
            _rowHeights[row] = pixels;
        }

        /// <summary>Merges totalRows x totalColumns cells from firstRow, firstColumn on.</summary>
        public void Merge(int firstRow, int firstColumn, int totalRows, int totalColumns)
        {
            _merges.Add(new[] { firstRow, firstColumn, firstRow + totalRows - 1, firstColumn + totalColumns - 1 });
        }

        internal IDictionary<int, int> RowHeights
        {
            get { return _rowHeights; }
        }

        /// <summary>Each merge as first row, first column, last row, last column.</summary>
        internal IList<int[]> Merges
        {
            get { return _merges; }
        }

        internal Style ColumnStyle(int column)
        {
            var col = Columns.Find(column);
            return col != null && col.HasStyle ? col.Style : new Style();
        }
    }

    internal static class CellsHelper
    {
        /// <summary>0 gives A, 25 Z, 26 AA.</summary>
        public static string ColumnName(int column)
        {
            var name = "";
            for (var n = column + 1; n > 0; n = (n - 1) / 26)
            {
                name = (char)('A' + (n - 1) % 26) + name;
            }
            return name;
        }
    }
}
