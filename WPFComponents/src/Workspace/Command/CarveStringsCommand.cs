namespace WPFComponents.Workspace.Command
{
    using System;
    using System.Linq;
    using Carving;
    using Core;
    using Data;
    using Logic.Services.Carving;
    using Logic.Services.Project;
    using Services.Document;
    using Services.StatusBar;
    using Common.Resources;

    /// <summary>
    /// A command that carves strings from the memory ranges of a project.
    /// </summary>
    public class CarveStringsCommand : ICommand
    {
        #region Fields
        private readonly ProjectState _projectState;

        #endregion

        #region Properties

        public Guid DocumentGuid { get; set; }
        #endregion

        #region .Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="CarveStringsCommand"/> class.
        /// </summary>
        public CarveStringsCommand()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CarveStringsCommand"/> class.
        /// </summary>
        /// <param name="projectState">The project state.</param>
        public CarveStringsCommand(ProjectState projectState)
        {
            _projectState = projectState;
        }
        #endregion

        #region ICommand Members
        /// <summary>
        /// Runs this instance.
        /// </summary>
        public void Run()
        {
            // A state given to the constructor takes priority over the active project.
            var projectState = _projectState ?? ProjectService.ActiveProject;

            if (projectState == null)
            {
                // Thrown when no state was given and no project is open.
                throw new NotSupportedException();
            }

            var stringsCarvingViewModel = new StringsCarvingViewModel(projectState.DataStore.MemoryRanges);

            var carvingWindow = WorkspaceManager.CreateWindow<StringsCarvingWindow>();
            carvingWindow.DataContext = stringsCarvingViewModel;

            if (carvingWindow.ShowDialog() == true)
            {
                if (DocumentGuid != Guid.Empty)
                {
                    DocumentService.CloseView(DocumentGuid);
                }
                
                // The carver gets a list of Unique values joined by semicolons, such as "3;7" for
                // two selected ranges. An empty selection passes an empty string.
                var carver = CarvingService.AddStringsCarver(projectState);

                var memoryRangeViewModels = stringsCarvingViewModel.MemoryRanges.Where(mr => mr.IsSelected);
                carver.Run(string.Join(";", memoryRangeViewModels.Select(mr => mr.MemoryRange.Unique.ToString())));
            }

        }
        #endregion
    }
}
