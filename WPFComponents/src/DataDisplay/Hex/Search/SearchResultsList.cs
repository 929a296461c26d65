using System.Windows.Forms;
using Common.Resources;
using Components.Search;
using WPFComponents.DataDisplay.Hex.ResultsOutput;

namespace WPFComponents.DataDisplay.Hex.Search
{
    /// <summary>
    /// Results table of a search, with columns for the text before and after each hit.
    /// </summary>
    internal class SearchResultsList : ResultsList
    {
        public SearchResultsList(CheckFilter filter)
            : base(filter)
        {
            Columns.AddRange(new[]
            {
                new ColumnHeader { Text = ResourceService.GetString("SearchResultsListAdditionalBefore"), Width = 200, Tag = typeof(string) },
                new ColumnHeader { Text = ResourceService.GetString("SearchResultsListAdditionalAfter"), Width = 200, Tag = typeof(string) }
            });
        }
    }
}
