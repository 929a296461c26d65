using WPFComponents.DataDisplay.Hex.ResultsOutput;

namespace WPFComponents.DataDisplay.Hex.Search
{
    /// <summary>
    /// One search hit: the result with the files it lies in and the text read just before and
    /// after it.
    /// </summary>
    internal class SearchResultsItem : ResultsItem
    {
        public ResultsFilePartCollection FileParts { get; set; }

        public string AdditionalBefore { get; set; }

        public string AdditionalAfter { get; set; }
    }
}
