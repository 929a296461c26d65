/*
 * Keeps per-project watch list search results up to date. A watch list is loaded from the
 * database, and its non-empty entries become search terms. Those terms run through the project's
 * watch list search provider, and the results are stored on the project's ActiveWatchLists. Every
 * search goes through one static provider field, which SetProvider re-points at the current
 * project, so it must be set before searching. Deactivation disposes matches before removing a
 * list, refresh is deactivate then activate, and each public change raises SearchResultsChanged
 * once at the end.
 */
using Data;
using Data.Files;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Data.Models;
using Logic.Services.Project;
using Logic.Services.Search;
using Services.WatchLists;
using Utils.Search;

namespace Logic.Services.WatchLists
{
    public class WatchListSearchService
    {

        /// <summary>
        /// Shared by all projects and methods, so it holds at most one project's provider at a
        /// time. It keeps its old value when SetProvider finds no match, and becomes null after
        /// RemoveAllProjectWatchLists.
        /// </summary>
        private static ISearchProvider _projectSearchProvider;

        /// <summary>
        /// Raised with a null sender and null arguments. Batch operations pass withUpdating false
        /// to their inner calls, so listeners get a single notification.
        /// </summary>
        public static event EventHandler SearchResultsChanged;

        /// <summary>
        /// The updating condition
        /// </summary>
        public enum SearchUpdateCondition
        {
            DuringExtraction,

            LoadingSession,

        }

        /// <summary>
        /// Adding watch lists marked as 'IsLoadedAutomatic'
        /// </summary>
        /// <param name="project">Project state</param>
        public static void AddActiveWatchLists(ProjectState project)
        {
            // Runs before the project check, so the shared provider may be re-pointed even when
            // the method then returns early.
            SetProvider(project);

            if (ProjectService.Projects.Count(p => p.Guid == project.Guid) <= 0) return;

            var watchLists = WatchListsService.LoadFromDb();
            if (watchLists == null) return;

            // IsLoadedAutomatic is text compared after lowering, so "True" and "TRUE" both
            // qualify; lists with no entries are skipped.
            var notEmptyWatchLists = watchLists.Where(l => l.Entries.Count() > 0 && l.IsLoadedAutomatic.ToLower() == "true");
            if (notEmptyWatchLists.Count() <= 0) return;

            foreach (var watchList in notEmptyWatchLists)
            {
                // Adds placeholders with empty result lists and the automatic flag set; no search
                // runs at this point.
                project.ActiveWatchLists.Add(new WatchListData(watchList.WatchListGuid, watchList.Name, new List<SearchResult>(), true));
            }

            ChangeResultsInvocation();
        }

        /// <summary>
        /// Setting global provider for project
        /// </summary>
        /// <param name="project"></param>
        public static void SetProvider(ProjectState project)
        {
            foreach (var searchProvider in SearchService.Providers)
            {
                var provider = searchProvider as WatchListsSearchProvider;
                if (provider != null && provider.Project.Guid == project.Guid)
                {
                    _projectSearchProvider = provider;
                    break;
                }
            }
        }

        /// <summary>
        /// Activate the watch list data for a project
        /// </summary>
        /// <param name="watchListId">Watch list unique identifier</param>
        /// <param name="project">Project with the extraction</param>
        /// <returns></returns>
        public static bool ActivateWatchListData(Guid watchListId, ProjectState project, bool withUpdating = true)
        {
            // The project must be in ProjectService.Projects, matched by Guid; otherwise nothing
            // changes and false is returned.
            if (ProjectService.Projects.Count(p => p.Guid == project.Guid) <= 0) return false;

            var watchList = WatchListsService.LoadByGuid(watchListId);
            if (watchList == null) return false;

            if (watchList.Entries == null) return false;

            SetProvider(project);
            // Stops with false while the field is still null, because SearchByTerms casts and
            // calls through it.
            if (_projectSearchProvider == null) return false;

            // An already active copy is removed first, without an event, so reactivating replaces
            // its results instead of adding a second entry.
            if (project.ActiveWatchLists.Count(w => w.WatchListId == watchListId) > 0)
                DeactivateWatchListData(watchListId, project, false);

            // Entries with null or empty values are dropped. MatchCase and FindWholeWordOnly are
            // stored as text and go through bool.Parse, which accepts only "true" or "false" in
            // any case and throws on anything else.
            var terms = watchList.Entries.Where(t => !String.IsNullOrEmpty(t.EntryValue))
                                          .Select(e => new SearchTerm(e.EntryValue, bool.Parse(e.MatchCase), bool.Parse(e.FindWholeWordOnly)));

            // SelectedViewTags is comma-separated, e.g. "A,b" becomes two type names that
            // SearchByTerms lowercases to "a" and "b" for the provider's data type filter.
            var listData = new WatchListData(watchList.WatchListGuid, watchList.Name, SearchByTerms(terms, watchList.SelectedViewTags.Split(',')), watchList.IsLoadedAutomatic.ToLower() == "true");

            project.ActiveWatchLists.Add(listData);

            if (withUpdating)
                ChangeResultsInvocation();

            return true;
        }

        /// <summary>
        /// Deactivating the watch list data for all projects
        /// </summary>
        /// <param name="watchListId">Watch list unique identifier</param>
        public static void DeactivateWatchListData(Guid watchListId, bool withUpdating = true)
        {
            // Finds every open project in which the list is active; each one is deactivated
            // without an event, and one event follows.
            var accessedProjects = ProjectService.Projects.Where(p => p.ActiveWatchLists.Select(i => i.WatchListId).Contains(watchListId));
            if (accessedProjects.Count() <= 0) return;

            foreach (var project in accessedProjects)
                DeactivateWatchListData(watchListId, project, false);

            if (withUpdating)
                ChangeResultsInvocation();

        }

        /// <summary>
        /// Deactivating the watch list in a project
        /// </summary>
        /// <param name="watchListId">Watch list unique identifier</param>
        /// <param name="project">Project where deactivation will perform</param>
        public static void DeactivateWatchListData(Guid watchListId, ProjectState project, bool withUpdating = true)
        {
            if (ProjectService.Projects.Count(p => p.Guid == project.Guid) <= 0) return;

            // Pairs each active list with its position, so the first entry with this id can be
            // removed by index.
            var watchedListIndex = project.ActiveWatchLists.Select((item, index) => new { List = item, Index = index })
                                                           .FirstOrDefault(i => i.List.WatchListId == watchListId);
            if (watchedListIndex == null) return;

            // Every match of every result in that list is disposed before the entry is removed.
            var allMatches = project.ActiveWatchLists[watchedListIndex.Index].Results.SelectMany(r => r.Matches);
            foreach (var match in allMatches)
                match.Dispose();

            project.ActiveWatchLists.RemoveAt(watchedListIndex.Index);

            if (withUpdating)
                ChangeResultsInvocation();
        }

        /// <summary>
        /// Removing all watch lists for a project
        /// </summary>
        /// <param name="project">Project state</param>
        public static void RemoveAllProjectWatchLists(ProjectState project)
        {
            if (project == null) return;

            // SearchByTerms does not re-point this field, so later activation relies on
            // ActivateWatchListData calling SetProvider first.
            _projectSearchProvider = null;

            foreach (var activeWatchLists in project.ActiveWatchLists)
            {
                var allMatches = activeWatchLists.Results.SelectMany(r => r.Matches);
                foreach (var match in allMatches)
                    match.Dispose();
            }

            project.ActiveWatchLists.Clear();

            ChangeResultsInvocation();
        }

        /// <summary>
        /// Re-runs a watch list's search in every project where it is active, deactivating and
        /// activating without events and raising one event at the end. If activation returns false,
        /// for example because the list no longer loads from the database, that project is left
        /// without it.
        /// </summary>
        public static void RefreshAllProjectsWatchListData(Guid watchListId)
        {
            var accessedProjects = ProjectService.Projects.Where(p => p.ActiveWatchLists.Select(i => i.WatchListId).Contains(watchListId));
            if (accessedProjects.Count() <= 0) return;

            foreach (var project in accessedProjects)
            {
                DeactivateWatchListData(watchListId, project, false);
                ActivateWatchListData(watchListId, project, false);
            }

            ChangeResultsInvocation();
        }

        private static void ChangeResultsInvocation()
        {
            // The null check skips raising the event when nothing is subscribed.
            if (SearchResultsChanged != null)
                SearchResultsChanged(null, null);
        }
        
        /// <summary>
        /// Search for an Model
        /// </summary>
        /// <param name="model">A document model</param>
        /// <param name="terms">Terms</param>
        /// <param name="project">Project state</param>
        /// <returns>Collection of results</returns>
        public static IEnumerable<SearchResult> SearchModelByTerms(Model model, IEnumerable<SearchTerm> terms, ProjectState project)
        {
            // As an iterator, none of this runs until the caller enumerates it. A provider held
            // for a different project is replaced through SetProvider.
            var provider = _projectSearchProvider as WatchListsSearchProvider;

            if (provider == null || provider.Project.Guid != project.Guid)
            {
                SetProvider(project);
                provider = _projectSearchProvider as WatchListsSearchProvider;
            }

            // The shared provider is pointed at the project asked for; with no provider of its own,
            // nothing is yielded.
            if (provider != null && provider.Project.Guid == project.Guid)
            {
                foreach (var term in terms)
                {
                    bool isMatchCase = term.MatchCase;
                    bool isWholeWord = term.WholeWord;
                    // Each term is searched separately, so a term yields at most one result. The
                    // result is tagged with the project before filtering, and results left with no
                    // matches are not yielded.
                    var result = provider.SearchModel(term, model);
                    result.ProjectId = project.Guid;

                    var filteredResult = FilterResult(result, isWholeWord, isMatchCase);

                    if (filteredResult.Matches.Count > 0)
                        yield return filteredResult;
                }
            }
        }

        /// <summary>
        /// Search for a Node
        /// </summary>
        /// <param name="node">A document node</param>
        /// <param name="terms">Terms</param>
        /// <param name="project">Project state</param>
        /// <returns>Collection of results</returns>
        public static IEnumerable<SearchResult> SearchNodeByTerms(Node node, IEnumerable<SearchTerm> terms, ProjectState project)
        {
            // Same flow as SearchModelByTerms but for a node; here the project id is set after
            // filtering, on the same object, since FilterResult returns its argument.
            var provider = _projectSearchProvider as WatchListsSearchProvider;

            if (provider == null || provider.Project.Guid != project.Guid)
            {
                SetProvider(project);
                provider = _projectSearchProvider as WatchListsSearchProvider;
            }

            if (provider != null && provider.Project.Guid == project.Guid)
            {
                foreach (var term in terms)
                {
                    bool isMatchCase = term.MatchCase;
                    bool isWholeWord = term.WholeWord;
                    var result = provider.SearchNode(term, node);
                    var filteredResult = FilterResult(result, isWholeWord, isMatchCase);

                    filteredResult.ProjectId = project.Guid;

                    if (filteredResult.Matches.Count > 0)
                        yield return filteredResult;
                }
            }
        }

        /// <summary>
        /// Search for search terms
        /// </summary>
        /// <param name="terms">Collection of search terms</param>
        /// <param name="activeSearchTypes">Types names from view</param>
        public static IEnumerable<SearchResult> SearchByTerms(IEnumerable<SearchTerm> terms, IEnumerable<string> activeSearchTypes)
        {
            var searchResults = new List<SearchResult>();

            // With no terms, an empty list returns before the provider is touched.
            if (terms.Count() == 0) return searchResults;

            ((WatchListsSearchProvider)_projectSearchProvider).ResetDataTypeFilter();
            // The filter was reset just above, so types from an earlier call do not carry over. A
            // null or empty type list leaves the provider unfiltered.
            if (activeSearchTypes != null && activeSearchTypes.Count() != 0)
                ((WatchListsSearchProvider)_projectSearchProvider).SetDataTypeFilter(activeSearchTypes.Select(t => t.ToLower()));

            foreach (var term in terms)
            {
                bool isMatchCase = term.MatchCase;
                bool isWholeWord = term.WholeWord;

                var result = _projectSearchProvider.Search(term);
                // Each result is filtered by this term's own flags, and results whose matches were
                // all removed are dropped.
                var searchResult = result.Select(s => FilterResult(s, isWholeWord, isMatchCase))
                                         .Where(f => f.Matches.Count() > 0);
                if (searchResult.Count() > 0)
                    searchResults.AddRange(searchResult);
            }

            return searchResults;
        }

        /// <summary>
        /// Method for filtering matches
        /// </summary>
        /// <param name="result">Search result to be filtered</param>
        /// <param name="isWholeWord">Does the term has 'Whole word' marker?</param>
        /// <param name="isMatchCase">Does the term has 'Match case' marker?</param>
        /// <returns>Filtered result</returns>
        private static SearchResult FilterResult(SearchResult result, bool isWholeWord, bool isMatchCase)
        {
            // Changes result in place. For a term "Bob" with match case on, a match on "bob"
            // (DifferentCase) is removed; with whole word on, a match inside "Bobby" (not
            // IsWholeWord) is removed; with both flags off, nothing is removed.
            result.Matches.RemoveAll(x => (isMatchCase ? x.DifferentCase : false) || (isWholeWord ? !x.IsWholeWord : false));
            return result;
        }
    }
}
