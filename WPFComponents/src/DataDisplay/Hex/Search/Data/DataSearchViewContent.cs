/*
 * Results view for data searches, built from a search results list and a tool strip and titled
 * with a localized search caption.
 */
using Common.Resources;
using WPFComponents.DataDisplay.Hex.ResultsOutput;

namespace WPFComponents.DataDisplay.Hex.Search.Data
{
    class DataSearchViewContent : HexResultsOutputViewContent<DataSearchViewContent, DataSearchController>
    {
        public DataSearchViewContent(SearchResultsList list, 
            DataSearchViewToolStrip toolStrip) : base(list, toolStrip, ResourceService.GetString("ClientDataDisplayHexDataDisplaySearchTitle"))
        {
        }
    }
}
