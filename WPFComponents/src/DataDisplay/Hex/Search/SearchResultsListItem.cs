using WPFComponents.DataDisplay.Hex.ResultsOutput;

namespace WPFComponents.DataDisplay.Hex.Search
{
    /// <summary>
    /// Row of a search hit: the result columns, then the text before and after the hit.
    /// </summary>
    internal class SearchResultsListItem : ResultsListItem
    {
        private readonly SearchResultsItem _item;

        public SearchResultsListItem(SearchResultsItem resultsItem)
            : base(resultsItem, 2)
        {
            _item = resultsItem;
        }

        protected override void MakeSubItems()
        {
            base.MakeSubItems();
            SetColumnText(0, _item.AdditionalBefore);
            SetColumnText(1, _item.AdditionalAfter);
        }
    }
}
