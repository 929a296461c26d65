namespace WPFComponents.DataDisplay.Hex.Search.String
{
    /// <summary>
    /// Marks a hit of a strings search, so a saved session restores it to a strings results view.
    /// </summary>
    internal class StringSearchResultsItem : SearchResultsItem
    {
    }
}
