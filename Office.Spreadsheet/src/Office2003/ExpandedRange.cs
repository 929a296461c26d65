/*
 * Holds two settable counts, expanded columns and expanded rows, each starting at 1; the setters
 * take any value without checks.
 */
namespace Office.Spreadsheet.Office2003
{
    internal class ExpandedRange
    {
        private int _ExpandedColumnCount = 1;
        public int ExpandedColumnCount
        {
            get { return _ExpandedColumnCount; }
            set { _ExpandedColumnCount = value; }
        }

        private int _expandedRowCount = 1;
        public int ExpandedRowCount
        {
            get { return _expandedRowCount; }
            set { _expandedRowCount = value; }
        }

    }
}
