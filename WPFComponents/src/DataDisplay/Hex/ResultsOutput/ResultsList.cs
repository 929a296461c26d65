/*
 * Five-column virtual list for hex results, showing row number, offset, length, value and source.
 * Sub-items whose text colour differs from the list's own colour act as links: hovering underlines
 * one and shows a hand cursor, and clicking runs the action HighlightsUtil gives for the row's
 * LinkSource.
 */
using System.Windows.Forms;
using Common.Resources;
using Components.Search;
using Components.FilterableVirtualListView;
using System.Drawing;

namespace WPFComponents.DataDisplay.Hex.ResultsOutput
{
    internal class ResultsList : FilterableVirtualListViewControl
    {
        /// <summary>
        /// The underlined sub-item under the mouse, or null; its font goes back to the list font
        /// when the mouse leaves it.
        /// </summary>
        ListViewItem.ListViewSubItem selected = null;

        public ResultsList(CheckFilter filter) : base (filter)
        {
            Dock = DockStyle.Fill;
            FullRowSelect = true;
            GridLines = true;
            HeaderStyle = ColumnHeaderStyle.Nonclickable;
            HideSelection = false;
            View = View.Details;
            ShowRemove = true;
            Sorting = SortOrder.None;

            var columnHeader1 = new ColumnHeader { Text = "#", Width = 30, Tag = typeof(int) };
            var columnHeader2 = new ColumnHeader { Text = ResourceService.GetString("GlobalOffset"), Width = 150, Tag = typeof(long) };
            var columnHeader3 = new ColumnHeader { Text = ResourceService.GetString("GlobalLength"), Width = 150, Tag = typeof(long) };
            var columnHeader4 = new ColumnHeader { Text = ResourceService.GetString("GlobalValue"), Width = 300, Tag = typeof(string) };
            var columnHeader5 = new ColumnHeader { Text = ResourceService.GetString("GlobalSource"), Width = 300, Tag = typeof(string) };
            Columns.AddRange(new[] { columnHeader1, columnHeader2, columnHeader3, columnHeader4, columnHeader5 });
        }

        /// <summary>
        /// Makes every ResultsListItem refresh from its result and skips other item types.
        /// </summary>
        public void UpdateResults()
        {
            foreach (ListViewItem item in this)
            {
                if (item is ResultsListItem)
                    ((ResultsListItem)item).UpdateResult();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            ListViewHitTestInfo info = HitTest(e.Location);

            // Nothing changes while the mouse stays on the same sub-item, or stays off every
            // sub-item, when both values are null.
            if (info.SubItem == selected)
            {
                return;
            }

            if (selected != null)
            {
                selected.Font = Font;
            }
            selected = null;
            Cursor = Cursors.Default;

            // A sub-item counts as a link only if it has text and a foreground colour that differs
            // from the list's.
            if (info.SubItem != null && !string.IsNullOrEmpty(info.SubItem.Text) && info.SubItem.ForeColor != ForeColor)
            {
                info.SubItem.Font = new Font(info.SubItem.Font, FontStyle.Underline);

                Cursor = Cursors.Hand;
                selected = info.SubItem;
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            var info = HitTest(e.Location);
            // Uses the same link test as OnMouseMove; if GetLinkAction returns null, the click
            // only reaches the base handler.
            if (info.SubItem != null && !string.IsNullOrEmpty(info.SubItem.Text) && info.SubItem.ForeColor != ForeColor)
            {
                if (info.Item is ResultsListItem resultsListItem)
                {
                    var link = HighlightsUtil.GetLinkAction(resultsListItem.LinkSource);
                    link?.Invoke();
                }
            }
            base.OnMouseClick(e);
        }
    }
}
