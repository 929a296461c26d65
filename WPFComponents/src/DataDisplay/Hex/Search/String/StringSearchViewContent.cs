using Common.Resources;
using WPFComponents.DataDisplay.Hex.ResultsOutput;

namespace WPFComponents.DataDisplay.Hex.Search.String
{
    /// <summary>
    /// Strings search results view, titled with the localized strings search title.
    /// </summary>
    class StringSearchViewContent : HexResultsOutputViewContent<StringSearchViewContent, StringSearchViewController>
    {
        public StringSearchViewContent(StringSearchResultsList list, StringSearchViewToolStrip toolStrip)
            : base(list, toolStrip, ResourceService.GetString("ClientDataDisplayHexDataDisplayStringSearch"))
        {
        }
    }
}
