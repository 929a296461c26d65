/*
 * Regex search results view, built the same way as the data search view: its list, tool strip and
 * the search title resource go to the base.
 */
using Common.Resources;

namespace Presentation.DataDisplay.Hex.Search.Regex
{
    internal class RegexSearchViewContent : HexResultsOutput.HexResultsOutputViewContent<RegexSearchViewContent, RegexSearchController>
    {
        public RegexSearchViewContent(SearchResultsList list, RegexSearchViewToolStrip toolStrip) 
            : base(list, toolStrip, ResourceService.GetString("ClientDataDisplayHexDataDisplaySearchTitle"))
        {

        }
    }
}
