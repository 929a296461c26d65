using WPFComponents.DataDisplay.Hex.ResultsOutput;
using Zalvetor.LegacyPlugins.Search.String;

namespace WPFComponents.DataDisplay.Hex.Search.String
{
    /// <summary>
    /// Runs strings searches; its hits are strings hits.
    /// </summary>
    internal class StringSearchViewController : AbstractSearchController<StringSearchViewController, StringSearchViewContent>
    {
        protected override SearchResultsItem CreateResultsItem(SearchResult searchResult, object source, ResultsFilePartCollection otherSources, string additionalBefore, string additionalAfter)
        {
            return new StringSearchResultsItem
            {
                Offset = searchResult.Offset,
                Length = searchResult.Length,
                Value = searchResult.Value,
                ValueType = searchResult.ValueType,
                Source = source,
                FileParts = otherSources,
                Tag = typeof(SearchResult),
                AdditionalBefore = additionalBefore,
                AdditionalAfter = additionalAfter
            };
        }
    }
}
