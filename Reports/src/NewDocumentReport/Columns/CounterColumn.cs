/*
 * Numbers table rows: each GetContent call advances a counter and returns the row number, offset
 * by an optional start index, as plain or bold text. Reading Name, the header text "#", also
 * resets the counter, so every table that reads the header starts its numbering again.
 */
using System.Drawing;

using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;
using Reports.NewDocumentReport.Generators.Tables;

namespace Reports.NewDocumentReport.Columns
{
    public class CounterColumn: ITableColumn
    {
        private int _counter;
        private readonly int _startIndex;

        public CounterColumn()
        {
            
        }

        
        public CounterColumn(int startIndex)
        {   
            _startIndex = startIndex;
        }


        public int RowNumber
        {
            get
            {
                // Gives the number of the last row produced; before any row it equals the start
                // index.
                return  _counter + _startIndex;
            }
        }

        public string Name
        {
            get
            {
                Reset();
                return "#";
            }
        }

        public double Width
        {
            get { return 35; }
        }

        public IElement GetContent(object item)
        {
            // Incremented before formatting, so with start index 10 the first row reads 11. It
            // also advances when ContentHidden blanks the text, which keeps later numbers in step.
            _counter++;
            var number = ContentHidden ? string.Empty : (_counter + _startIndex).ToString();
            if (!IsBold)
            {
                return new StringElement(number);
            }

            return new Strong(number);
            
        }
        
        /// <summary>
        /// Sets the count of rows already produced; after SetCounter(4) with start index 0, the
        /// next row shows 5.
        /// </summary>
        public void SetCounter(int index)
        {
            _counter = index;
        }

        public CellAlignment Alignment
        {
            get { return CellAlignment.Center; }
        }

        public bool IsCategorized { get; set; }

        public bool ContentHidden { get; set; }

        public bool NoPadding
        {
            get { return false; }
        }

        public bool AdjustWidthToContent { get; set; }


        public void Reset()
        {
            _counter = 0;
        }


        public Color ColumnColor { get; set; }

        public bool IsBold { get; set; }
    }
}
