/*
 * Hosts the highlights results list and tool strip under the localized highlights output name. All
 * behaviour comes from the hex results view content base, which also supplies the row numbering
 * and the forwarding of events to the controller.
 */
using Components.FilterableVirtualListView;
using Components.VirtualListView;
using Common.Resources;
using WPFComponents.DataDisplay.Hex.ResultsOutput;
using WPFComponents.DataDisplay.Hex.HexView;
using WPFComponents.DataDisplay.ResultList;

namespace WPFComponents.DataDisplay.Hex.Highlights
{
    internal class HighlightsViewContent : HexResultsOutputViewContent<HighlightsViewContent, HighlightsViewController>
    {
        public HighlightsViewContent(ResultsList resultsList, ResultsOutputToolStrip toolStrip) : base(resultsList, toolStrip, ResourceService.GetString("ClientDataDisplayHexDataDisplayHighlightsHighlights"))
        {            
        }
    }
}
