/*
 * Results view for regex searches, built on the generic results output from the given list and
 * toolbar, with a title taken from string resources.
 */
using WPFComponents.DataDisplay.Hex.ResultsOutput;
using Common.Resources;

namespace WPFComponents.DataDisplay.Hex.Search.Regex
{
    class RegexSearchViewContent : HexResultsOutputViewContent<RegexSearchViewContent, RegexSearchController>
    {
        public RegexSearchViewContent(SearchResultsList list, RegexSearchViewToolStrip toolStrip) 
            : base(list, toolStrip, ResourceService.GetString("ClientDataDisplayHexDataDisplaySearchTitle"))
        { }
    }
}
