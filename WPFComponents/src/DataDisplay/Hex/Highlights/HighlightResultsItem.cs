/*
 * Adds no members to ResultsItem; the highlights controller creates one for each chunk it shows.
 */
using WPFComponents.DataDisplay.Hex.ResultsOutput;

namespace WPFComponents.DataDisplay.Hex.Highlights
{
    internal class HighlightResultsItem : ResultsItem
    {
    }
}
