/*
 * Data search results view, which passes its results list, tool strip and the shared search title
 * resource to the hex results base.
 */
using Common.Resources;

namespace Presentation.DataDisplay.Hex.Search.Data
{
    internal class DataSearchViewContent : HexResultsOutput.HexResultsOutputViewContent<DataSearchViewContent, DataSearchController>
    {
        public DataSearchViewContent(SearchResultsList list, DataSearchViewToolStrip toolStrip) 
            : base(list, toolStrip, ResourceService.GetString("ClientDataDisplayHexDataDisplaySearchTitle"))
        {
        }
    }
}
