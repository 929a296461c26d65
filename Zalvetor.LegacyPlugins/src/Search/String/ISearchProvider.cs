using System;

namespace Zalvetor.LegacyPlugins.Search.String
{
    /// <summary>
    /// Defines a contract for a search provider
    /// </summary>
    public interface ISearchProvider
    {
        /// <summary>
        /// Initialize the search provider
        /// </summary>
        void Init();

        /// <summary>
        /// Required window length
        /// </summary>
        /// <value>The length of the required window.</value>
        int RequiredWindowLength { get; }

        /// <summary>
        /// Search method - implement to perform a search
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="length">The length.</param>
        /// <param name="addtionalLength">The addtional length.</param>
        /// <param name="overlapLength">Length of the overlap.</param>
        /// <param name="searchResults">The search results.</param>
        void Search(byte[] buffer, int length, int addtionalLength, int overlapLength, SearchResultCollection searchResults);
    }
}
