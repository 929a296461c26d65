/*
 * Shows global search results in a view and keeps them in step with open projects. Each
 * ShowResults call builds a new results control and makes it the content. A result is opened only
 * while its project is still open, and closing a project removes that project's results. The
 * project-closed subscription made in the constructor is dropped in Close.
 */
using System;
using System.Linq;
using Infrastructure.Events.Project;
using Logic.Services.Project;
using WPFComponents.GlobalSearchBox;
using Data.Models;
using Presentation.Core;
using Presentation.DataDisplay.SearchResults;
using Presentation.Services.UIGlobalSearch;
using Common.Resources;

namespace Presentation.DataDisplay.SearchResults
{
    internal class SearchResultsViewContent : AbstractViewContent<SearchResultsController>
    {
        WPFComponents.GlobalSearchBox.SearchResults _searchResults;

        public SearchResultsViewContent()
        {
            Title = ResourceService.GetString("GlobalSearch");

            ProjectService.ProjectClosed += ProjectClosed;
        }

        internal void ShowResults(string term, System.Collections.Generic.IEnumerable<SearchResult> results)
        {

            _searchResults = new WPFComponents.GlobalSearchBox.SearchResults();
            _searchResults.Bind(results);
            _searchResults.OpenResult += OnOpenResult;
            Content = _searchResults;
            _searchResults.Focus();
        }

        private void OnOpenResult(object sender, SearchResultEventArgs e)
        {
            // Only the first result in the event is opened; a result whose project is no longer
            // open is ignored.
            var result = e.Results.FirstOrDefault();
            if (result != null && ProjectService.Projects.Any(p => p.Guid == result.ProjectId))
                UIGlobalSearchService.OpenResultDocument(result);
        }

        private void ProjectClosed(object sender, ProjectEventArgs e)
        {
            if (_searchResults == null)
                return;
            // Both loops run backwards so that removing an item or an emptied group does not shift
            // the indexes still to visit.
            for (int i = _searchResults.Groups.Count - 1; i >= 0; i--)
            {
                var group = _searchResults.Groups[i];
                for (int j = group.Count - 1; j >= 0; j--)
                {
                    var searchItem = group[j];
                    if (searchItem.Result.ProjectId == e.ProjectState.Guid)
                    {
                        group.Remove(searchItem);
                        if (group.Count == 0)
                            _searchResults.Groups.Remove(group);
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
