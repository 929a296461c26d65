/*
 * Shows an arbitrary collection of objects as a search-results document, opened under the first
 * project's Guid. GetResults is lazy and keeps only Node and Model items, silently skipping
 * everything else.
 */
using System.Collections.Generic;
using System.Linq;
using Data.Files;
using Data.Models;
using Logic.Services.Project;
using Presentation.Services.Document;
using Presentation.Services.UIGlobalSearch;

namespace Presentation.Interactive
{
    public static class Results
    {
        public static void ShowList(string title, IEnumerable<object> items)
        {
            DocumentService.Open(new UIGlobalSearchService.SearchDocument(title, GetResults(items)),
                                 ProjectService.Projects.First().Guid);
        }

        private static IEnumerable<SearchResult> GetResults(IEnumerable<object> items)
        {
            foreach (object i in items)
            {
                if (i is Node || i is Model)
                {
                    var res = new SearchResult(i, "");
                    if (i is Node)
                    {
                        // A node is attributed to the project that owns its file system's data
                        // store. A model has no such link here, so it falls back to the first
                        // project, the same project the document itself is opened under.
                        res.ProjectId = ((Node)i).FileSystem.DataStore.ProjectState.Guid;
                    }
                    else
                    {
                        res.ProjectId = ProjectService.Projects.First().Guid;
                    }
                    yield return res;
                }
            }
        }
    }
}
