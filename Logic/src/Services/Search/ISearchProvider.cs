using System.Collections.Generic;

using Data.Models;

using Utils.Search;

namespace Logic.Services.Search
{
    /// <summary>The SearchProvider interface.</summary>
    public interface ISearchProvider
    {
        /// <summary>Gets the name.</summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// Returns zero or more results for one term; Name identifies the provider.
        /// </summary>
        IEnumerable<SearchResult> Search(SearchTerm value);
    }
}
