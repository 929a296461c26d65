/*
 * Searches one project's data store and tags each result with that project's Guid. An instance
 * holds a fixed ProjectState and takes its Name from it. The static SearchProject does the actual
 * search, and the cross-project search calls it too. Results come back lazily in this order:
 * models, file systems, carved file systems, manual evidence, then device info fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Models;
using Data.Store;
using Utils.Search;

namespace Logic.Services.Search
{
    class ProjectSearchProvider : ISearchProvider
    {
        public ProjectSearchProvider(ProjectState project)
        {
            Project = project;
        }

        public string Name
        {
            get
            {
                return Project.Name;
            }
        }

        public ProjectState Project { get; private set; }

        public IEnumerable<SearchResult> Search(SearchTerm value)
        {
            return SearchProject(Project, value);
        }

        public static IEnumerable<SearchResult> SearchProject(ProjectState projectState, SearchTerm searchTerm)
        {
            // Because this is an iterator, nothing runs until the caller enumerates; a null or
            // blank term then ends the sequence with no results.
            if (searchTerm == null || string.IsNullOrWhiteSpace(searchTerm.SearchString))
                yield break;

            foreach (var dataModel in projectState.DataStore.Models.Search(searchTerm))
            {
                // ProjectId is set on the returned object itself, so callers can tell which
                // project each hit came from.
                dataModel.ProjectId = projectState.Guid;
                yield return dataModel;
            }

            foreach (var searchResult in projectState.DataStore.FileSystems.Search(searchTerm))
            {
                searchResult.ProjectId = projectState.Guid;
                yield return searchResult;
            }

            foreach (var searchResult in projectState.DataStore.CarvedFileSystems.Search(searchTerm))
            {
                searchResult.ProjectId = projectState.Guid;
                yield return searchResult;
            }

            // ManualEvidence holds groups of items, so its values are flattened first; each item
            // is searched on its own, and a null result is skipped.
            foreach (var manualEvidence in projectState.DataStore.ManualEvidence.Values.SelectMany(x => x))
            {
                var searchResult = manualEvidence.Search(searchTerm);
                if (searchResult == null)
                    continue;
                searchResult.ProjectId = projectState.Guid;
                yield return searchResult;
            }

            foreach (var searchResult in projectState.DataStore.DeviceInfo.SearchFields(searchTerm))
            {
                searchResult.ProjectId = projectState.Guid;
                yield return searchResult;
            }
        }
    }
}
