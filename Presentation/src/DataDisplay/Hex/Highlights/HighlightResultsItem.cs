/*
 * Declares a highlight result row type that adds nothing to ResultsItem.
 */
using Presentation.DataDisplay.Hex.ResultsOutput;

namespace Presentation.DataDisplay.Hex.Highlights
{
    internal class HighlightResultsItem : ResultsItem
    {
    }
}
