/*
 * Lets the user choose images and scan options in a modal carving window, then runs an images
 * carver on a project. The project is the one passed to the constructor, or else the active
 * project at run time. Once the dialog is confirmed, views linked to DocumentGuid and to the
 * carved "Images" file system are closed. Then a carver is registered, the run is traced, and
 * extraction covers either every image or only the selected ones.
 */
using System;
using System.Linq;
using Data;
using Data.Files;
using Logic.Services.Carving;
using Logic.Services.Project;
using Presentation.Services.Document;
using Services.Trace;
using WPFComponents.Carving;

namespace Presentation.Workspace.Command
{
    internal class CarveImagesCommand : Core.ICommand
    {
        #region Fields

        private readonly ProjectState _projectState;

        #endregion

        #region Properties

        public Guid DocumentGuid { get; set; }

        #endregion

        #region Ctor

        /// <summary>
        /// Leaves the project unset, so Run uses whichever project ProjectService reports as active
        /// when it runs.
        /// </summary>
        public CarveImagesCommand()
        {
        }

        public CarveImagesCommand(ProjectState projectState)
        {
            _projectState = projectState;
        }

        #endregion
        
        #region ICommand Members

        public void Run()
        {
            ProjectState activeProject = _projectState ?? ProjectService.ActiveProject;
            // With neither an injected nor an active project there is nothing to carve, so Run
            // throws NotSupportedException.
            if (activeProject == null)
                throw new NotSupportedException();

            var imagesCarvingVm = new ImagesCarvingViewModel(activeProject.DataStore.Images);
            var imagesCarvingWindow = WorkspaceManager.CreateWindow<ImagesCarvingWindow>();
 	        imagesCarvingWindow.DataContext = imagesCarvingVm;

            var showDialogResult = imagesCarvingWindow.ShowDialog();

            // ShowDialog returns a nullable bool; only an explicit true starts carving, while
            // false or null leaves everything untouched.
            if (showDialogResult.HasValue && showDialogResult.Value)
            {
                // When the command is tied to a document, that view and every view opened on a
                // node of the carved "Images" file system are closed before the carver starts.
                if ( this.DocumentGuid != Guid.Empty )
                {
                    DocumentService.CloseView(DocumentGuid);

                    FileSystem nd = activeProject.DataStore.CarvedFileSystems["Images"];
                    if ( nd != null )
                    {
                        foreach ( Node file in nd.GetAllNodes() )
                        {
                            DocumentService.CloseView( file.Guid );
                        }
                    }
                }

                var imagesCarver = CarvingService.AddImagesCarver(activeProject, imagesCarvingVm.IsFullScan);

                // Deferred query: it is evaluated both when tracing and when extracting, and reads
                // the IsSelected flags each time.
                var selectedImages = imagesCarvingVm.Images.Where(i => i.IsSelected);

                TraceService.Trace(TraceLevel.Info, "Starting carving...");
                TraceService.Trace(TraceLevel.Info, "Is full scan: {0}", imagesCarvingVm.IsFullScan);
                TraceService.Trace(TraceLevel.Info, "Scanning: {0}",
                                   imagesCarvingVm.IsUnallocated
                                       ? "Unallocated"
                                       : string.Join(",", selectedImages));

                // In unallocated mode the carver gets every image in the project regardless of
                // selection; otherwise it gets only the images behind the selected items.
                imagesCarver.Extract(imagesCarvingVm.IsUnallocated, imagesCarvingVm.IsFullScan, activeProject.DataStore,
                                     imagesCarvingVm.IsUnallocated
                                         ? activeProject.DataStore.Images
                                         : selectedImages.Select(i => i.Image));
            }
        }

        #endregion
    }
}
