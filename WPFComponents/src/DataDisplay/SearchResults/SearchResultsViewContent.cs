/*
 * Displays search results and keeps them in step with the open projects. Each ShowResults call
 * builds, binds and shows a new results control. Opening a result only proceeds while its project
 * is still open. The constructor subscribes to the static ProjectClosed event, which prunes that
 * project's entries, and Close unsubscribes it.
 */
using System.Linq;
using Common.Resources;
using Data;
using Data.Models;
using Infrastructure.Events.Project;
using Logic.Services.Project;
using WPFComponents.Services.UIGlobalSearch;
using WPFComponents.Core;
using WPFComponents.GlobalSearchBox;

namespace WPFComponents.DataDisplay.SearchResults
{
    internal class SearchResultsViewContent : AbstractViewContent<SearchResultsController>
    {
        private GlobalSearchBox.SearchResults _searchResults;

        public SearchResultsViewContent()
        {
            Title = ResourceService.GetString("GlobalSearch");
            ProjectService.ProjectClosed += ProjectClosed;
        }

        internal void ShowResults(string term, System.Collections.Generic.IEnumerable<SearchResult> results)
        {
            _searchResults = new GlobalSearchBox.SearchResults();
            _searchResults.Bind(results);
            _searchResults.OpenResult += OnOpenResult;
            Content = _searchResults;
            _searchResults.Focus();
        }

        private void OnOpenResult(object sender, SearchResultEventArgs e)
        {
            // Only the first result carried by the event is opened; an empty list, or a result
            // whose project is not loaded, does nothing.
            var result = e.Results.FirstOrDefault();
            if (result != null && ProjectService.Projects.Any(p => p.Guid == result.ProjectId))
            {
                UIGlobalSearchService.OpenResultDocument(result);
            }
        }

        private void ProjectClosed(object sender, ProjectEventArgs e)
        {
            if (_searchResults == null)
            {
                return;
            }
            // Walks groups and items backwards so each removal leaves the indices still to visit
            // unchanged. A group can only become empty when index 0 is removed, so dropping it
            // cannot disturb the inner loop. Example: in a group of three whose items 0 and 2
            // belong to the closed project, only item 1 is kept.
            for (int i = _searchResults.Groups.Count - 1; i >= 0; i--)
            {
                var searchResultGroup = _searchResults.Groups[i];
                for (int j = searchResultGroup.Count - 1; j >= 0; j--)
                {
                    var searchItem = searchResultGroup[j];
                    if (searchItem.Result.ProjectId == e.ProjectState.Guid)
                    {
                        searchResultGroup.Remove(searchItem);
                        if (searchResultGroup.Count == 0)
                        {
                            _searchResults.Groups.Remove(searchResultGroup);
                        }
                    }
                }
            }
        }

        public override bool Close(bool force)
        {
            ProjectService.ProjectClosed -= ProjectClosed;

            return base.Close(force);
        }
    }
}
