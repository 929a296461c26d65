/*
 * Abstract settings for one search, read by the search controller: direction, output target,
 * highlight colors, find-all and source flags, selected providers and additional-data options.
 */
using Zalvetor.LegacyPlugins.Search.String;

namespace WPFComponents.DataDisplay.Hex.Search
{
    internal abstract class SearchParameters
    {
        /// <summary>
        /// By default the search runs downward into a new output, finds all matches and shows
        /// sources; the colors keep their default value.
        /// </summary>
        protected SearchParameters()
        {
            SearchDirection = SearchDirection.Down;
            SearchOutputTarget = SearchOutputTarget.New;
            FindAll = true;
            ShowSources = true;

            AdditionalData = new SearchAdditionalData();
        }

        public SearchDirection SearchDirection { get; set; }
        public SearchOutputTarget SearchOutputTarget { get; set; }
        public System.Drawing.Color TextColor { get; set; }
        public System.Drawing.Color BackgroundColor { get; set; }
        public bool FindAll { get; set; }
        public bool ShowSources { get; set; }
        public ISearchProvider[] SelectedSearchProviders { get; set; }
        public SearchAdditionalData AdditionalData { get; private set; }
    }
}
