/*
 * Lets the user pick images of a project in a modal carving window, then starts an images carver
 * on the chosen images or on all images in unallocated mode. The project comes from the
 * constructor or, if none was given, from the active project at the time Run is called. When
 * DocumentGuid is set, open views tied to the previous carve are closed before the new carver is
 * added.
 */
namespace WPFComponents.Workspace.Command
{
    using System;
    using System.Linq;
    using Carving;
    using Zalvetor.Logger;
    using Core;
    using Data;
    using Data.Files;
    using Logic.Services.Carving;
    using Logic.Services.Project;
    using Services.Document;
    using Services.StatusBar;

    /// <summary>
    ///     A command that carves images from the images of a project.
    /// </summary>
    class CarveImagesCommand : ICommand
    {
        #region Fields
        
        /// <summary>
        /// Null when the parameterless constructor is used, in which case Run falls back to
        /// ProjectService.ActiveProject.
        /// </summary>
        private readonly ProjectState _projectState;

        #endregion

        #region Properties

        /// <summary>
        /// Stays Guid.Empty unless a caller sets it; only a non-empty value makes Run close the
        /// existing document view and the views of the carved image nodes.
        /// </summary>
        public Guid DocumentGuid { get; set; }

        #endregion

        #region .Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="CarveImagesCommand"/> class.
        /// </summary>
        public CarveImagesCommand()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CarveImagesCommand" /> class.
        /// </summary>
        /// <param name="projectState">The project state.</param>
        public CarveImagesCommand(ProjectState projectState)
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
            var projectState = _projectState ?? ProjectService.ActiveProject;

            if (projectState == null)
            {
                // Without an injected or active project there is nothing to carve, so Run refuses
                // instead of building an empty dialog.
                throw new NotSupportedException();
            }

            var imagesCarvingViewModel = new ImagesCarvingViewModel(projectState.DataStore.Images);

            var carvingWindow = WorkspaceManager.CreateWindow<ImagesCarvingWindow>();
            carvingWindow.DataContext = imagesCarvingViewModel;

            // ShowDialog returns a nullable bool; only an explicit true proceeds, while false or
            // null (dialog cancelled or closed) does nothing.
            if (carvingWindow.ShowDialog() == true)
            {
                if (DocumentGuid != Guid.Empty)
                {
                    DocumentService.CloseView(DocumentGuid);
                    // Looks up the carved file system named "Images"; when that lookup yields
                    // null, only the view with DocumentGuid is closed.
                    var carvedFileSystem = projectState.DataStore.CarvedFileSystems["Images"];
                    if (carvedFileSystem != null)
                    {
                        var allCarvedFiles = carvedFileSystem.GetAllNodes();

                        foreach (var fileSytemNode in allCarvedFiles)
                        {
                            DocumentService.CloseView(fileSytemNode.Guid);
                        }
                    }
                }
                var carver = CarvingService.AddImagesCarver(projectState, imagesCarvingViewModel.ScanType);
                // Deferred query: it is enumerated twice below, once by string.Join for the trace
                // and once by Extract, reading the IsSelected flags each time.
                var imagesToExtract = imagesCarvingViewModel.Images.Where(i => i.IsSelected);

                global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Info, @"Starting carving...");
                LoggerService.WriteInfo(@"Scan type: " + imagesCarvingViewModel.ScanType, new object[0]);
                // The selected view models are joined through their ToString, so the trace text
                // depends on how the view model formats itself.
                global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Info, @"Scanning: {0}",
                    (imagesCarvingViewModel.IsUnallocated)
                        ? "Unallocated"
                        : string.Join(",", imagesToExtract));
                // In unallocated mode every project image is passed and the per-image selection is
                // ignored; otherwise only the selected images' Image objects are passed.
                carver.Extract(imagesCarvingViewModel.IsUnallocated,
                    projectState.DataStore,
                    imagesCarvingViewModel.IsUnallocated ?
                        projectState.DataStore.Images :
                        imagesToExtract.Select(i => i.Image));
            }
        }

        #endregion
    }
}
