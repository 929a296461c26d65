using Components.Search;

namespace WPFComponents.DataDisplay.Hex.Search.String
{
    /// <summary>
    /// Results table of a strings search.
    /// </summary>
    internal class StringSearchResultsList : SearchResultsList
    {
        public StringSearchResultsList(CheckFilter filter)
            : base(filter)
        {
        }
    }
}
