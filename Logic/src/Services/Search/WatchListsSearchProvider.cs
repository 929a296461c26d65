/*
 * Searches one project for watch-list matches in two passes: first the data store's models through
 * WatchListSearch, then every node in the store's tagged files. Both passes share the data-type
 * filter list, and each result is stamped with the project's Guid before it is yielded. Search is
 * an iterator, so the filter applied is whatever the list holds when enumeration runs, not when
 * Search is called.
 */
using System.Collections.Generic;
using Data;
using Data.Files;
using Data.Models;
using System.Linq;
using Utils.Search;

namespace Logic.Services.Search
{
    class WatchListsSearchProvider : ISearchProvider
    {
        /// <summary>
        /// Empty means no filtering. SetDataTypeFilter and ResetDataTypeFilter clear and refill
        /// this list in place, so a running enumeration sees their changes.
        /// </summary>
        private List<string> _dataTypes;

        public WatchListsSearchProvider(ProjectState project)
        {
            Project = project;
            _dataTypes = new List<string>();
        }

        public ProjectState Project { get; private set; }

        #region ISearchProvider Members

        public string Name
        {
            get { return string.Empty; }
        }

        public IEnumerable<SearchResult> Search(SearchTerm value)
        {
            IEnumerable<SearchResult> results = Project.DataStore.Models.WatchListSearch(value, _dataTypes);
            foreach (SearchResult res in results)
            {
                res.ProjectId = Project.Guid;
                yield return res;
            }
            foreach (SearchResult res in SearchFilesMatches(value))
            {
                res.ProjectId = Project.Guid;
                yield return res;
            }
        }

        public void SetDataTypeFilter(IEnumerable<string> dataTypes)
        {
            // Clearing first makes a new filter replace the old one: setting ["jpg"] and then
            // ["pdf"] leaves only ["pdf"].
            ResetDataTypeFilter();
            _dataTypes.AddRange(dataTypes);
        }

        public void ResetDataTypeFilter()
        {
            _dataTypes.Clear();
        }
        #endregion

        public IEnumerable<SearchResult> SearchFilesMatches(SearchTerm searchTerm)
        {
            foreach (var ds in Project.DataStore.TaggedFiles)
            {
                IEnumerable<Node> nodesToSearch = ds.Cast<Node>();
                // Only each node's first tag is compared, lower-cased, so filter entries must be
                // lower-case to match.
                if (_dataTypes.Count() > 0)
                    nodesToSearch = nodesToSearch.Where(n => _dataTypes.Contains(n.Tags.First().ToLower()));

                foreach (var n in nodesToSearch)
                {
                    List<SearchMatch> matches = n.SearchMatch(searchTerm).ToList();
                    // A node that passes the filter yields a result only when it has matches.
                    if (matches.Count > 0)
                        yield return new SearchResult(n, searchTerm) { Matches = matches };
                }
            }
        }

        /// <summary>
        /// Unlike SearchFilesMatches, this returns a result even when the match list is empty, and
        /// it leaves ProjectId unset.
        /// </summary>
        public SearchResult SearchNode(SearchTerm searchTerm, Node n)
        {
            List<SearchMatch> matches = n.SearchMatch(searchTerm).ToList();
            return new SearchResult(n, searchTerm) { Matches = matches };
        }

        public SearchResult SearchModel(SearchTerm searchTerm, Model m)
        {
            return m.WatchListSearch(searchTerm);
        }
    }
}
