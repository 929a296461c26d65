using System.Linq;
using Infrastructure.Events.Project;
using Logic.Services.Project;
using Services.WatchLists;

namespace Presentation.Commands.Triggers
{
    /// <summary>
    /// Represent the WatchlistRunWatch command functionality.
    /// </summary>
    internal class WatchlistRunWatchTrigger : Base.BaseProjectCountCommandTrigger
    {
        #region Constructors

        /// <summary>
        /// Constructor for creating the Watchlist trigger.
        /// </summary>
        public WatchlistRunWatchTrigger()
        {
            // Set before the subscriptions so that refreshes raised from them already see this
            // value.
            CanReaderRun = false;
            ProjectService.ProjectLoaded += ProjectService_ProjectLoaded;
            // Any add or remove in the watch-list descriptors re-evaluates CanExecute.
            WatchListsService.Descriptors.CollectionChanged += 
                (o, e) => Refresh(e);
        }

        #endregion

        /// <summary>
        /// Method refesh the Watchlist trigger.
        /// </summary>
        /// <param name="sender">Project Load data.</param>
        /// <param name="e">Project event arguments.</param>
        private void ProjectService_ProjectLoaded(object sender, ProjectEventArgs e)
        {
            Refresh(e);
        }
        
        /// <summary>
        /// Method check if there are existing watchlist in the projects and if the at least one project.
        /// </summary>
        /// <param name="parameter">Untyped parameter.</param>
        /// <returns>True if there exists watchlist in the projects and at least one projects, else-false.</returns>
        public override bool CanExecute(object parameter)
        {
            // Requires at least one watch list and at least one loaded project, on top of the base
            // project-count rule.
            return base.CanExecute(parameter) && WatchListsService.Descriptors.Count > 0 && ProjectService.LoadedProjects.Any();
        }
    }
}
