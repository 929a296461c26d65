// Stand-in, written for this project, for the spreadsheet library's worksheets: name, cells, hyperlinks,
// tables and the fitting of column widths and row heights to their text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aspose.Cells.Tables;

namespace Aspose.Cells
{
    public enum SheetType
    {
        Worksheet
    }

    /// <summary>
    /// What AutoFitRows looks at. No row or column is ever hidden here, so IgnoreHidden changes
    /// nothing.
    /// </summary>
    public class AutoFitterOptions
    {
        public bool IgnoreHidden { get; set; }
        /// <summary>With it, a merged cell is fitted over the width of all its columns; without it, merged cells are skipped.</summary>
        public bool AutoFitMergedCells { get; set; }
        /// <summary>With it, rows given a height by SetRowHeightPixel keep it.</summary>
        public bool OnlyAuto { get; set; }
    }

    public class Worksheet
    {
        private const int CellPaddingPixels = 8;
        private const int MinRowHeightPixels = 20;
        private static readonly char[] InvalidNameChars = { '[', ']', ':', '*', '?', '/', '\\' };
        private string _name;

        internal Worksheet(string name)
        {
            Name = name;
            Cells = new Cells();
            Hyperlinks = new HyperlinkCollection(this);
            ListObjects = new ListObjectCollection();
        }

        /// <summary>
        /// A name longer than 31 characters throws; the characters [ ] : * ? / \ become '_'.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.IsNullOrEmpty(value) || value.Length > 31)
                {
                    throw new ArgumentException("A worksheet name must have 1 to 31 characters.", "value");
                }
                foreach (var c in InvalidNameChars)
                {
                    value = value.Replace(c, '_');
                }
                _name = value;
            }
        }

        public Cells Cells { get; private set; }
        public HyperlinkCollection Hyperlinks { get; private set; }
        public ListObjectCollection ListObjects { get; private set; }

        /// <summary>
        /// Sets the column as wide as its widest line of text; a column without text keeps its width.
        /// </summary>
        public void AutoFitColumn(int column)
        {
            var widths = Cells.All.Where(c => c.Column == column && !IsMerged(c))
                .SelectMany(c => c.Text.Split('\n').Select(line => TextMeasure.Width(line, c.Style.Font)))
                .ToList();
            if (widths.Count > 0 && widths.Max() > 0)
            {
                Cells.SetColumnWidthPixel(column, widths.Max() + CellPaddingPixels);
            }
        }

        /// <summary>
        /// Sets each row that holds cells as high as its tallest text, wrapped at the column width
        /// where the cell wraps.
        /// </summary>
        public void AutoFitRows(AutoFitterOptions options)
        {
            foreach (var row in Cells.All.GroupBy(c => c.Row).ToList())
            {
                if (options.OnlyAuto && Cells.RowHeights.ContainsKey(row.Key))
                {
                    continue;
                }
                var height = MinRowHeightPixels;
                foreach (var cell in row)
                {
                    var merge = MergeOf(cell);
                    if (merge != null && !options.AutoFitMergedCells)
                    {
                        continue;
                    }
                    // A merged cell spans its columns; only its first row carries its text.
                    var width = merge == null
                        ? Cells.GetColumnWidthPixel(cell.Column)
                        : Enumerable.Range(merge[1], merge[3] - merge[1] + 1).Sum(i => Cells.GetColumnWidthPixel(i));
                    var wrapWidth = cell.Style.IsTextWrapped ? Math.Max(1, width - CellPaddingPixels) : 0;
                    height = Math.Max(height, TextMeasure.Height(cell.Text, cell.Style.Font, wrapWidth) + 4);
                }
                Cells.SetRowHeightPixel(row.Key, height);
            }
        }

        private bool IsMerged(Cell cell)
        {
            return MergeOf(cell) != null;
        }

        private int[] MergeOf(Cell cell)
        {
            return Cells.Merges.FirstOrDefault(m => cell.Row >= m[0] && cell.Row <= m[2] && cell.Column >= m[1] && cell.Column <= m[3]);
        }
    }

    public class WorksheetCollection : IEnumerable
    {
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        internal WorksheetCollection()
        {
        }

        public int Count
        {
            get { return _sheets.Count; }
        }

        public Worksheet this[int index]
        {
            get { return _sheets[index]; }
        }

        public void Clear()
        {
            _sheets.Clear();
        }

        /// <summary>Inserts a new sheet at index, named "SheetN" with the first free N.</summary>
        public Worksheet Insert(int index, SheetType type)
        {
            var n = 1;
            while (_sheets.Any(s => s.Name == "Sheet" + n))
            {
                n++;
            }
            var sheet = new Worksheet("Sheet" + n);
            _sheets.Insert(index, sheet);
            return sheet;
        }

        public IEnumerator GetEnumerator()
        {
            return _sheets.GetEnumerator();
        }
    }

    /// <summary>The cells a hyperlink covers.</summary>
    public struct CellArea
    {
        public int StartRow;
        public int StartColumn;
        internal int EndRow;
        internal int EndColumn;
    }

    public class Hyperlink
    {
        private readonly Worksheet _sheet;
        private string _textToDisplay;

        internal Hyperlink(Worksheet sheet, CellArea area, string address)
        {
            _sheet = sheet;
            Area = area;
            Address = address;
        }

        /// <summary>A URL, a file path, or a place in the workbook such as 'Sheet'!A1.</summary>
        public string Address { get; private set; }
        public CellArea Area { get; private set; }
        public string ScreenTip { get; set; }

        /// <summary>The text shown for the link: it is the value of the link's first cell.</summary>
        public string TextToDisplay
        {
            get { return _textToDisplay; }
            set
            {
                _textToDisplay = value;
                _sheet.Cells[Area.StartRow, Area.StartColumn].PutValue(value);
            }
        }
    }

    public class HyperlinkCollection : IEnumerable
    {
        private readonly Worksheet _sheet;
        private readonly List<Hyperlink> _links = new List<Hyperlink>();

        internal HyperlinkCollection(Worksheet sheet)
        {
            _sheet = sheet;
        }

        public Hyperlink this[int index]
        {
            get { return _links[index]; }
        }

        /// <summary>
        /// Links totalRows x totalColumns cells from row, column on to address and gives the link's
        /// index. A first cell without a value shows the address.
        /// </summary>
        public int Add(int row, int column, int totalRows, int totalColumns, string address)
        {
            var area = new CellArea { StartRow = row, StartColumn = column, EndRow = row + totalRows - 1, EndColumn = column + totalColumns - 1 };
            var cell = _sheet.Cells[row, column];
            if (cell.Value == null)
            {
                cell.PutValue(address);
            }
            _links.Add(new Hyperlink(_sheet, area, address));
            return _links.Count - 1;
        }

        public IEnumerator GetEnumerator()
        {
            return _links.GetEnumerator();
        }

        internal IEnumerable<Hyperlink> All
        {
            get { return _links; }
        }
    }
}
