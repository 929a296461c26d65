// Stand-in, written for this project, for the spreadsheet library's tables (list objects): a cell range
// with a header row and a table style, written as an Excel table by NpoiWriter.
using System.Collections.Generic;

namespace Aspose.Cells.Tables
{
    public enum TableStyleType
    {
        TableStyleMedium9
    }

    public class ListObject
    {
        internal ListObject(int startRow, int startColumn, int endRow, int endColumn, bool hasHeaders)
        {
            StartRow = startRow;
            StartColumn = startColumn;
            EndRow = endRow;
            EndColumn = endColumn;
            ShowHeaderRow = hasHeaders;
            ShowTableStyleRowStripes = true;
        }

        internal int StartRow { get; private set; }
        internal int StartColumn { get; private set; }
        internal int EndRow { get; private set; }
        internal int EndColumn { get; private set; }
        internal bool ShowHeaderRow { get; private set; }

        public TableStyleType TableStyleType { get; set; }
        public bool ShowTableStyleColumnStripes { get; set; }
        public bool ShowTableStyleRowStripes { get; set; }
    }

    public class ListObjectCollection
    {
        private readonly List<ListObject> _tables = new List<ListObject>();

        internal ListObjectCollection()
        {
        }

        public ListObject this[int index]
        {
            get { return _tables[index]; }
        }

        /// <summary>Adds a table over the range; with hasHeaders its first row is the header row.</summary>
        public int Add(int startRow, int startColumn, int endRow, int endColumn, bool hasHeaders)
        {
            _tables.Add(new ListObject(startRow, startColumn, endRow, endColumn, hasHeaders));
            return _tables.Count - 1;
        }

        internal IEnumerable<ListObject> All
        {
            get { return _tables; }
        }
    }
}
