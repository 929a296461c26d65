/*
 * Lets the user pick memory ranges of a project in a modal dialog and, if the dialog is confirmed,
 * starts a strings carver over the selected ranges. The project comes from the constructor or,
 * failing that, from the currently active project.
 */
using System;
using System.Linq;
using System.Windows;
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Logic.Services.Carving;
using Logic.Services.Project;
using Presentation.Core;
using Presentation.Services.Document;
using WPFComponents.Carving;

namespace Presentation.Workspace.Command
{
    public class CarveStringsCommand : ICommand
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, so Run then falls back to
        /// ProjectService.ActiveProject.
        /// </summary>
        readonly ProjectState _projectState;

        /// <summary>
        /// When not Guid.Empty, the view with this id is closed after the dialog is confirmed and
        /// before the carver is added.
        /// </summary>
        public Guid DocumentGuid { get; set; }

        public CarveStringsCommand()
        {
        }

        public CarveStringsCommand(ProjectState projectState)
        {
            _projectState = projectState;
        }

        public void Run()
        {
            var projectState = _projectState;

            if (projectState == null)
            {
                if (ProjectService.ActiveProject == null)
                {
                    // Neither an injected nor an active project exists, so there are no memory
                    // ranges to offer.
                    throw new NotSupportedException();
                }

                projectState = ProjectService.ActiveProject;
            }

            var viewModel = new StringsCarvingViewModel(projectState.DataStore.MemoryRanges);

            var window = WorkspaceManager.CreateWindow<StringsCarvingWindow>();
            window.DataContext = viewModel;

            var result = window.ShowDialog();

            // ShowDialog returns a nullable bool; only an explicit true goes on, while null or
            // false ends the command with nothing changed.
            if (result.HasValue && result.Value)
            {
                if (DocumentGuid != Guid.Empty)
                {
                    DocumentService.CloseView(DocumentGuid);
                }

                var carver = CarvingService.AddStringsCarver(projectState);
                // Selected ranges are passed as their Unique values joined by semicolons, e.g.
                // ranges 3 and 7 give "3;7"; with none selected an empty string is passed.
                carver.Run(String.Join(";", viewModel.MemoryRanges.Where(mr => mr.IsSelected).Select(mr => mr.MemoryRange.Unique.ToString())));
            }
        }
    }
}
