/*
 * A list of result list items that can be handed to a ListView as ListViewItem objects.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace WPFComponents.DataDisplay.Hex.ResultsOutput
{
    internal class ResultsListItemCollection : List<ResultsListItem>
    {
        public ResultsListItemCollection()
        {
            
        }

        public ResultsListItemCollection(IEnumerable<ResultsListItem> resultsListItems) : base(resultsListItems)
        {
        }

        /// <summary>
        /// Lazily yields each item as a ListViewItem, in list order.
        /// </summary>
        public IEnumerable<ListViewItem> GetListViewItemCollection()
        {
            foreach (var listItem in this)
            {
                yield return listItem;
            }
        }
    }
}
