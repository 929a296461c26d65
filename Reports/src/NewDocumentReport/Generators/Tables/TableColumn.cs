/*
 * Generic table column that turns each row item into a cell element through a supplied extraction
 * function. The constructors chain down to one full constructor, filling in width 0, left
 * alignment and no categorization when these are omitted, and every instance starts with a white
 * column colour. The non-generic GetContent counts calls and casts the item to TValue before
 * handing it to the extraction.
 */
using System.Drawing;
using Data.Fields;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Tables;

namespace Reports.NewDocumentReport.Generators.Tables
{
    public class TableColumn<TValue, TElement> : ITableColumn where TValue:class where TElement:IElement
    {
        /// <summary>
        /// Supplied once by the constructor and invoked for every cell.
        /// </summary>
        private readonly System.Func<TValue, TElement> _extraction;
        private int _counter;

        public TableColumn(string name, System.Func<TValue, TElement> extraction):this(name,extraction ,0)
        {
        }

        public TableColumn(string name, System.Func<TValue, TElement> extraction, double width, bool isCategorized) : this(name, extraction, width, CellAlignment.Left, isCategorized)
        {
        }

        public TableColumn(string name, System.Func<TValue, TElement> extraction, double width)
            : this(name, extraction, width, CellAlignment.Left)
        {
        }

        public TableColumn(string name, System.Func<TValue, TElement> extraction, double width, CellAlignment alignment) : this(name, extraction, width, alignment, false)
        {
        }


        public TableColumn(string name, System.Func<TValue, TElement> extraction, double width, CellAlignment alignment, bool isCategorized)
        {
            Name = name;
            Width = width;
            Alignment = alignment;
            _extraction = extraction;
            ColumnColor = Color.White;
            IsCategorized = isCategorized;
            
        }

        /// <summary>
        /// Counts the GetContent(object) calls made on this column; nothing in this class resets
        /// it.
        /// </summary>
        public int RowNumber
        {
            get { return _counter; }
        }

        public string Name { get; set; }
        public double Width { get; set; }
        public bool IsCategorized { get; set; }
        public Color ColumnColor { get; set; }

        public IElement GetContent(object item)
        {
            // The cast throws InvalidCastException when the item is not a TValue; a null item
            // passes through to the extraction.
            _counter++;
            return GetContent((TValue)item);

        }

        public CellAlignment Alignment { get; set; }

        protected TElement GetContent(TValue value)
        {
            return _extraction.Invoke(value);
        }

        /// <summary>
        /// Helper for extractions: returns an empty string when the field's Value is null,
        /// otherwise the text of its ToString.
        /// </summary>
        protected static string Safe(ISingleField f)
        {
            return f.Value == null ? "" : f.Value.ToString();
        }

        /// <summary>
        /// False unless set, since no constructor assigns it.
        /// </summary>
        public bool NoPadding { get; set; }
    }
}
