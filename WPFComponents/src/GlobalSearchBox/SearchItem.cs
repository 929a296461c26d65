/*
 * Wraps one search result for display, converting its item to a view model once at construction
 * and summarizing its matches as a list of distinct field names and a two-match preview.
 */
using System.Linq;
using Data.Models;
using Data.ViewModels;
using ViewModels;

namespace WPFComponents.GlobalSearchBox
{
    public class SearchItem
    {
        public SearchResult Result { get; private set; }
        public IViewModel ViewModel { get; private set; }

        public SearchItem(SearchResult result)
        {
            Result = result;
            ViewModel = ViewModelService.ToViewModel(result.Item);
        }

        public string FieldNames
        {
            // Duplicate field names are dropped and first-seen order is kept, so matches on Name,
            // Name and Notes give "Name, Notes".
            get { return string.Join(", ", Result.Matches.Select(s => s.FieldName).Distinct().ToArray()); }
        }


        public System.Collections.Generic.IEnumerable<SearchMatch> Matches
        {
            get { return Result.Matches.Take(2); }
        }

        public object Item
        {
            get { return Result.Item; }
        }
    }
}
