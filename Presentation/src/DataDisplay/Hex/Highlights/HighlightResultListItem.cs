/*
 * A highlights result list item that wraps a results item and passes 0 to the base constructor.
 */
using Components.ListView;
using Presentation.DataDisplay.Hex.ResultsOutput;
using WPFComponents.Utils;

namespace Presentation.DataDisplay.Hex.Highlights
{
    internal class HighlightResultListItem : ResultsListItem
    {
        public HighlightResultListItem(ResultsItem resultsItem)
            : base(resultsItem, 0)
        {

        }
    }
}
