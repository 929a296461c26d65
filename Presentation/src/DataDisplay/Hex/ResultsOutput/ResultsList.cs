/*
 * A details-mode list of search results with columns for index, offset, length, value and source.
 * Any cell that has text and is drawn in a color other than the list's ForeColor acts as a link:
 * hovering underlines it and shows a hand cursor, and clicking runs the link action for the row's
 * LinkSource. UpdateResults refreshes each ResultsListItem row.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using Components.FilterableVirtualListView;
using Components.Search;
using Common.Resources;

namespace Presentation.DataDisplay.Hex.ResultsOutput
{
    class ResultsList : FilterableVirtualListViewControl
    {
        /// <summary>
        /// The sub-item currently underlined under the mouse; its font is reset to the list Font
        /// when the mouse moves away.
        /// </summary>
        private ListViewItem.ListViewSubItem selected;

        public ResultsList(CheckFilter filter):
            base(filter)
        {
            Dock = DockStyle.Fill;
            FullRowSelect = true;
            GridLines = true;
            HeaderStyle = ColumnHeaderStyle.Clickable;
            HideSelection = false;
            View = View.Details;
            ShowRemove = true;
            Sorting = SortOrder.None;

            // Each Tag records the type of the values in that column.
            ColumnHeader col1 = new ColumnHeader { Text = "#", Width = 30, Tag = typeof(int) };
            ColumnHeader col2 = new ColumnHeader { Text = ResourceService.GetString("GlobalOffset"), Width = 150, Tag = typeof(long) };
            ColumnHeader col3 = new ColumnHeader { Text = ResourceService.GetString("GlobalLength"), Width = 150, Tag = typeof(long) };
            ColumnHeader col4 = new ColumnHeader { Text = ResourceService.GetString("GlobalValue"), Width = 300, Tag = typeof(string) };
            ColumnHeader col5 = new ColumnHeader { Text = ResourceService.GetString("GlobalSource"), Width = 300, Tag = typeof(string) };

            Columns.AddRange(new ColumnHeader[] { col1, col2, col3, col4, col5 });
        }

        public void UpdateResults()
        {
            // Rows that are not ResultsListItem are skipped.
            foreach (ListViewItem viewItem in this)
            {
                ResultsListItem item = viewItem as ResultsListItem;
                if (item != null)
                {
                    item.UpdateResult();
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            var subItemUnderMouse = HitTest(e.Location);

            // Returning while the mouse stays on the same sub-item avoids creating a new
            // underlined Font on every move. The check also holds when the mouse is over no
            // sub-item and nothing is selected.
            if (subItemUnderMouse.SubItem == selected)
            {
                return;
            }

            if (selected != null)
            {
                selected.Font = Font;
            }

            selected = null;
            Cursor = Cursors.Default;

            // Uses the same link test as OnMouseClick: non-empty text and a ForeColor different
            // from the list's.
            if (subItemUnderMouse.SubItem != null && string.IsNullOrEmpty(subItemUnderMouse.SubItem.Text) == false && subItemUnderMouse.SubItem.ForeColor != ForeColor)
            {
                subItemUnderMouse.SubItem.Font = new Font(subItemUnderMouse.SubItem.Font, FontStyle.Underline);
                Cursor = Cursors.Hand;
                selected = subItemUnderMouse.SubItem;
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            ListViewHitTestInfo subItemUnderMouse = HitTest(e.Location);
            // Clicking any link cell runs the action for the row's LinkSource, whichever column it
            // is. A null action is ignored, and the base handler still runs.
            if ((subItemUnderMouse.SubItem != null) && !string.IsNullOrEmpty(subItemUnderMouse.SubItem.Text) && (subItemUnderMouse.SubItem.ForeColor != ForeColor))
            {
                ResultsListItem currentItem = subItemUnderMouse.Item as ResultsListItem;
                if (currentItem != null)
                {
                    var linkAction = HighlightsUtil.GetLinkAction(currentItem.LinkSource);
                    if (linkAction != null)
                    {
                        linkAction();
                    }
                }
            }
            base.OnMouseClick(e);
        }
    }
}
