using System;
using System.Drawing;

namespace Layouts
{
    /// <summary>
    ///     when you create custom table layout , you need to register your columns in AbstractTableLayout 
    /// </summary>
    public class ColumnLayout
    {
        /// <summary>
        /// Width -1 and Color.Empty act as "not set" markers; callers should test for them rather
        /// than zero.
        /// </summary>
        public ColumnLayout()
        {
            Width = -1;
            Type = ColumnType.Default;
            InferredColor = Color.Empty;
            HideIfEmpty = false;
        }

        public Color InferredColor { get; set; }

        public string Name { get; set; }
        public string Caption { get; set; }


        /// <summary>
        ///     Delegate used to create formatter for this column
        /// </summary>
        public ValueFormatterDelegate ValueFormatter { get; set; }

        /// <summary>
        ///     when cell contains list of values and this falg is set , cell will be investigated as containing list of values.
        ///     Each value from list will be displayed INDEPENDENTLY in  rectangke equal table rectangle divided by number of
        ///     values in the cell.
        /// </summary>
        public bool SplitColumns { get; set; }

        /// <summary>
        ///     width of column
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        ///     when text touches edge of the cell it is wrapped and more rows in the cell is used
        /// </summary>
        public bool WordWrap { get; set; }


        /// <summary>
        ///     type of column
        /// </summary>
        public ColumnType Type { get; set; }

        /// <summary>
        ///    if this flag is set columns has no space within cell if it has no text within it.
        /// </summary>
        public bool HideIfEmpty { get; set; }
    }


    /// <summary>
    /// Typed variant lets a button column pass the row's item of type T to the click handler.
    /// </summary>
    public class ColumnLayout<T> : ColumnLayout
    {

        /// <summary>
        /// Invoked with the row item when a Button column is clicked; null means no handler.
        /// </summary>
        public Action<T> ColumnButtonClicked { get; set; }

    }
}
