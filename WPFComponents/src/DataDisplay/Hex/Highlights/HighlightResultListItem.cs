/*
 * Wraps a results item as a row of the highlights list, passing a fixed 0 as the second base
 * constructor argument.
 */
using WPFComponents.DataDisplay.Hex.ResultsOutput;

namespace WPFComponents.DataDisplay.Hex.Highlights
{
    internal class HighlightResultListItem : ResultsListItem
    {
        public HighlightResultListItem(ResultsItem resultsItem) : base(resultsItem, 0)
        {            
        }
    }
}
