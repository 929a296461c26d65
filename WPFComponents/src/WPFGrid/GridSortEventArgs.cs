using System;
using System.ComponentModel;

namespace WPFComponents.WPFGrid
{
    /// <summary>
    /// A sort the user asked for on a grid column. ReplaceExisting is false when the column is
    /// added as a further sort key (shift-click). A handler that sorts the rows itself sets Handled
    /// so the grid does not sort them again.
    /// </summary>
    public class GridSortEventArgs : EventArgs
    {
        public GridSortEventArgs(string fieldName, ListSortDirection direction, bool replaceExisting)
        {
            FieldName = fieldName;
            Direction = direction;
            ReplaceExisting = replaceExisting;
        }

        public string FieldName { get; private set; }

        public ListSortDirection Direction { get; private set; }

        public bool ReplaceExisting { get; private set; }

        public bool Handled { get; set; }
    }
}
