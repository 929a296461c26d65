/*
 * Shows compiler errors and warnings as rows of a details-mode list, with columns for an icon, a
 * running number, the description, the line and the column. AddLine builds an entry that keeps the
 * line and column as integers beside their display text. Double-clicking a row raises
 * ErrorReferenceActivted with that row's line and column, so a listener can jump to the location.
 * The icon list is static and built once for all instances; its image order must match the
 * ImageIndex chosen in AddLine.
 */
using System;
using System.Windows.Forms;
using Common.Resources;

namespace Components.CompilerErrorList
{
    public class CompilerErrorListControl : VirtualListView.VirtualListViewControl
    {
        /// <summary>
        /// Sub-item positions within each row; position 0 is left for the icon column, and the
        /// order matches the five headers added in the constructor.
        /// </summary>
        const int ERROR_ID_INDEX = 1;
        const int ERROR_DESCRIPTION_INDEX = 2;
        const int ERROR_LINE_INDEX = 3;
        const int ERROR_COLUMN_INDEX = 4;
        /// <summary>
        /// Shared by every instance: image 0 is the error icon and image 1 the warning icon,
        /// because the static constructor adds them in that order.
        /// </summary>
        static readonly ImageList _imageList;

        static CompilerErrorListControl()
        {
            _imageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
            _imageList.Images.Add(CompilerErrorListResources.CompilerError);
            _imageList.Images.Add(CompilerErrorListResources.CompilerWarning);
        }

        public CompilerErrorListControl()
        {
            View = View.Details;
            HeaderStyle = ColumnHeaderStyle.Nonclickable;
            FullRowSelect = true;
            GridLines = true;
            SmallImageList = _imageList;
            // The first two headers have no text: one column holds only the icon and the other the
            // running id.
            var type = new ColumnHeader { Text = null, Width = 20 };
            var id = new ColumnHeader { Text = null, Width = 30 };
            var description = new ColumnHeader { Text = ResourceService.GetString("GlobalDescription"), Width = 400 };
            var line = new ColumnHeader { Text = ResourceService.GetString("GlobalLine"), Width = 50 };
            var column = new ColumnHeader { Text = ResourceService.GetString("GlobalColumn"), Width = 50 };
            Columns.AddRange(new[] { type, id, description, line, column });
            DoubleClick += OnDoubleClick;
        }

        public void ClearAll()
        {
            Clear();
        }

        public void AddLine(string text, int line, int column, bool isWarning)
        {
            // The id is Count + 1, so it counts up from 1 after each clear; for example, with
            // three rows present the next row gets id 4.
            var item = new CompilerErrorEntry(Count + 1, text, line, column, isWarning ? CompilerErrorType.Warning : CompilerErrorType.Error)
            {
                ImageIndex = isWarning ? 1 : 0
            };
            Add(item);
        }

        #region private methods

        private void OnDoubleClick(object sender, EventArgs e)
        {
            // Only the first selected row is used, and nothing happens if no row is selected or no
            // handler is attached.
            if (ErrorReferenceActivted != null && SelectedIndices.Count > 0)
            {
                // The cast holds as long as rows are only added through AddLine, which creates
                // CompilerErrorEntry items.
                var errorItem = (CompilerErrorEntry)this[SelectedIndices[0]];
                ErrorReferenceActivted(errorItem.Line, errorItem.Column);
            }
        }

        #endregion

        #region Events

        public event ErrorReferenceDelegate ErrorReferenceActivted;

        #endregion

        #region Entries

        enum CompilerErrorType
        {
            Error,
            Warning
        }

        class CompilerErrorEntry : ListViewItem
        {
            /// <summary>
            /// Passing an array of five nulls makes the base create five sub-items, one for each
            /// column, so the index assignments below stay in range; sub-item 0 stays empty because
            /// its column shows only the icon.
            /// </summary>
            public CompilerErrorEntry(int id, string text, int line, int column, CompilerErrorType type)
                : base(new string[5])
            {
                Line = line;
                Column = column;
                Type = type;
                SubItems[ERROR_ID_INDEX].Text = id.ToString();
                SubItems[ERROR_DESCRIPTION_INDEX].Text = text;
                SubItems[ERROR_LINE_INDEX].Text = line.ToString();
                SubItems[ERROR_COLUMN_INDEX].Text = column.ToString();
            }

            public int Line { get; private set; }
            public int Column { get; private set; }
            public CompilerErrorType Type { get; set; }
        }

        #endregion
    }
}
