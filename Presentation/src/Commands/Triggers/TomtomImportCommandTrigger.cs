using System;
using Logic.Services.Project;
using Presentation.Commands.Triggers.Base;
using System.Windows;
using Services.Trace;
using Presentation.Workspace.Command;

namespace Presentation.Commands.Triggers
{
    /// <summary>
    /// A trigger that handles import of TomTom data.
    /// </summary>
    class TomtomImportCommandTrigger : BaseActiveLoadedProjectCommandTrigger
    {
        /// <summary>
        /// Time Threshold Between Journeys
        /// </summary>
        readonly TimeSpan JourneyDeltaThreshold = new TimeSpan(0, 3, 0);

        public TomtomImportCommandTrigger()
        {
            CanReaderRun = false;
        }

        /// <summary>
        /// Determines whether the command can be executed, i.e. whether a loaded project is active.
        /// </summary>
        /// <param name="parameter">The parameter passed to the command</param>
        /// <returns>Returns true if there is an active loaded project.</returns>
        public override bool CanExecute(object parameter)
        {
            // Enabled whenever a loaded project is active. The parameter is not used.
            return ProjectService.ActiveLoadedProject != null;
        }

        /// <summary>
        /// Handles import of TomTom data.
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            // All of the import work happens in TomTomImportCommand. The parameter is ignored.
            new TomTomImportCommand().Run();
        }
    }
}
