using System;
using System.Collections.Generic;
using System.Linq;
using Utils.Search;

namespace Data.Models
{
    public class SearchResult
    {
        /// <summary>
        /// A reference to the item matched against
        /// </summary>
        public object Item { get; set; }
        /// <summary>
        /// The Id of the item matched (a model, file or field), or null for an item without one
        /// (manual evidence).
        /// </summary>
        public Guid? ItemId
        {
            get
            {
                var identifiable = Item as global::Services.IIdentifiable;
                return identifiable != null ? identifiable.Id : (Guid?)null;
            }
        }
        /// <summary>
        /// a collection of string matches found. the collection is empty if this search result was not caused by the string watchlist.
        /// </summary>
        public List<SearchMatch> Matches { get; set; }
        /// <summary>
        /// The id of the project this result belongs to
        /// </summary>
        public Guid ProjectId { get; set; }
        /// <summary>
        /// The search term that was used in the search.
        /// </summary>
        public SearchTerm SearchTerm { get; private set; }

        /// <summary>
        /// Matches starts as an empty list, so a new result can be added to without a null check.
        /// </summary>
        public SearchResult(object item, SearchTerm searchTerm)
        {
            Item = item;
            SearchTerm = searchTerm;
            Matches = new List<SearchMatch>();
        }

        public override string ToString()
        {
            // Item must be non-null here, since the text uses its runtime type name.
            return string.Format("{0}: {1} matches", Item.GetType().Name, Matches.Count);
        }
    }
}
