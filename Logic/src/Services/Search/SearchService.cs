/*
 * Keeps the process-wide list of search providers. The list holds one cross-project provider, plus
 * a project provider and a watch-list provider for each project created after Initialize runs.
 * Providers are added when ProjectService raises ProjectCreated and dropped on ProjectClosing,
 * matched by ProjectState reference.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Events.Project;
using Logic.Services.Project;
using Utils.Search;

namespace Logic.Services.Search
{
    public static class SearchService
    {
        private static List<ISearchProvider> _providers = new List<ISearchProvider>();

        /// <summary>
        /// Must run before projects are created; projects created earlier get no providers of their
        /// own.
        /// </summary>
        public static void Initialize()
        {
            ProjectService.ProjectCreated += OnProjectCreated;
            ProjectService.ProjectClosing += OnProjectClosing;

            var preProvider = new AllSearchProvider();
            _providers.Add(preProvider);
        }

        private static void OnProjectClosing(object sender, ProjectEventArgs obj)
        {
            // Only the first provider of each type that belongs to the closing project is removed.
            var ssp = Providers.OfType<ProjectSearchProvider>().FirstOrDefault(x => x.Project == obj.ProjectState);
            if (ssp != null)
            {
                _providers.Remove(ssp);
            }

            var tsp = Providers.OfType<WatchListsSearchProvider>().FirstOrDefault(x => x.Project == obj.ProjectState);
            if (tsp != null)
            {
                _providers.Remove(tsp);
            }
        }

        private static void OnProjectCreated(object sender, ProjectEventArgs e)
        {
            var ssp = new ProjectSearchProvider(e.ProjectState);
            var tsp = new WatchListsSearchProvider(e.ProjectState);
            _providers.Add(ssp);
            _providers.Add(tsp);
        }

        /// <summary>
        /// Returns the underlying list, not a copy.
        /// </summary>
        public static IEnumerable<ISearchProvider> Providers
        {
            get
            {
                return _providers;
            }
        }
    }
}
