/*
 * Searches every project that ProjectService currently lists and joins each project's results from
 * ProjectSearchProvider.SearchProject into one list.
 */
using System.Collections.Generic;
using Data.Models;
using Logic.Services.Project;
using Common.Resources;
using Utils.Search;

namespace Logic.Services.Search
{
    class AllSearchProvider : ISearchProvider
    {
        public AllSearchProvider()
        {
            Name = ResourceService.GetString("LogicServicesSearchAllProjects");
        }

        public IEnumerable<SearchResult> Search(SearchTerm value)
        {
            var results = new List<SearchResult>();

            // A null term or a blank search string gives an empty list, not null.
            if (value == null)
                return results;

            if (string.IsNullOrWhiteSpace(value.SearchString))
                return results;

            var projects = ProjectService.Projects;

            // AddRange enumerates each lazy per-project sequence at once, so all results are
            // gathered before the method returns.
            foreach (var curProject in projects)
            {
                results.AddRange(ProjectSearchProvider.SearchProject(curProject, value));
            }

            return results;
        }

        public string Name { get; set; }
    }
}
