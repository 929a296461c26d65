/*
 * Presents a project's carved images as a tree node whose title shows image-carving progress and
 * whose menu starts, cancels or dumps carving. The node listens to static carving and project
 * events: ImageCarverAdded attaches a carver and its Progress handler, progress callbacks rewrite
 * the title, and ImageCarverRemoved detaches it. ProjectLoaded enables the node once images exist,
 * and ProjectClosing or disposal unsubscribe every handler and drop references, because the static
 * events would otherwise keep the node alive. All handlers ignore events for other projects by
 * comparing Guids.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;
using Common.Resources;
using Data;
using Data.Files;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Data;
using Logic.Services.Carving;
using Logic.Services.Project;
using Microsoft.Practices.Prism.Commands;
using WPFComponents.Commands;
using WPFComponents.DataControllers;
using WPFComponents.Services.FileSystemDump;
using Services.Logger;
using Services.Trace;
using System.Linq;
using ApplicationCommands = WPFComponents.Commands.ApplicationCommands;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace WPFComponents.ViewModels.Tree
{
    public class ImageCarvingNode : CollectionNode
    {

        /// <summary>
        /// Localized title fragments, looked up once for all instances.
        /// </summary>
        private static readonly string _localizedInitializing =
            ResourceService.GetString("GlobalInitializing");
        private static readonly string _localizedInitializingNextStage =
            ResourceService.GetString("CarvingImagesInitializingNextStage");
        private static readonly string _localizedStage =
            ResourceService.GetString("CarvingImagesStage");
        /// <summary>
        /// _imagesCarver is non-null only while a carving run is attached; CanBeOpened, OnOpen and
        /// the menu use that to tell running from idle.
        /// </summary>
        private ProjectState _projectState;
        private ImagesCarver _imagesCarver;
        /// <summary>
        /// Stage seen at the last progress callback, used only to log stage changes.
        /// </summary>
        private int _lastStage;
        /// <summary>
        /// Copied from the carver when it is attached; selects 5 or 3 as the total stage count
        /// shown in the title.
        /// </summary>
        private bool _isFull = false;
        private FileSystem _fileSystem;
        /// <summary>
        /// Stays true until the first carver is attached, so "carve again" and dump are not offered
        /// before a first run.
        /// </summary>
        private bool _isFirstTime = true;

        /// <summary>
        /// The collection is the Children of the carved file system keyed "Images" in the data
        /// store, which must exist or the indexer lookup fails. The node starts disabled until
        /// ProjectServiceProjectLoaded finds images.
        /// </summary>
        public ImageCarvingNode(ProjectState projectState, BaseNode parent)
            : base(projectState.Guid, projectState.DataStore.CarvedFileSystems["Images"].Children, parent
            , ResourceService.GetString("GlobalImages"), "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/CarvedImage.png")
        {
            IsExpanded = true;
            IsEnabled = false;
            IsCountVisible = true;
            _fileSystem = projectState.DataStore.CarvedFileSystems["Images"];

            CarvingService.ImageCarverAdded += CarvingServiceImageCarvingAdded;
            CarvingService.ImageCarverRemoved += CarvingServiceImageCarvingRemoved;
            ProjectService.ProjectClosing += ProjectServiceProjectClosing;
            ProjectService.ProjectLoaded += ProjectServiceProjectLoaded;

            _projectState = projectState;
            CancelCommand = new DelegateCommand(CancelCommandExecute); 
            DumpImagesCommand = new DelegateCommand(DumpImagesCommandExecute);
        }

        private ICommand CancelCommand { get; set; }
        private ICommand DumpImagesCommand { get; set; }

        /// <summary>
        /// Openable when idle with no images, which lets OnOpen start carving, or whenever images
        /// exist; the only false case is a running carver with no images yet.
        /// </summary>
        public override bool CanBeOpened
        {
            get
            {
                return (_imagesCarver == null && Count == 0) || Count > 0;
            }
        }

        /// <summary>
        /// A new Id is assigned on each new run for this project. The node then subscribes to
        /// progress, records the full-mode flag and shows the initializing title.
        /// </summary>
        private void CarvingServiceImageCarvingAdded(ProjectState projectState, ImagesCarver imagesCarver)
        {
            if (_projectState.Guid == projectState.Guid)
            {
                Id = Guid.NewGuid();
                _isFirstTime = false;
                _imagesCarver = imagesCarver;
                _imagesCarver.Progress += ImagesCarverProgress;
                _isFull = _imagesCarver.IsFull;
                FormatNodeName();
            }
        }

        /// <summary>
        /// Detaches the finished run and restores the plain title; the trace message formats
        /// ExtractTime as hours, minutes, seconds and hundredths.
        /// </summary>
        private void CarvingServiceImageCarvingRemoved(ProjectState projectState, ImagesCarver imagesCarver)
        {
            if (projectState.Guid != _projectState.Guid)
            {
                return;
            }

            TraceService.Trace(TraceLevel.Verbose, "Image Carving finished, runtime: {0:hh\\:mm\\:ss\\.ff}", imagesCarver.ExtractTime);
            _imagesCarver.Progress -= ImagesCarverProgress;
            _imagesCarver = null;
            FormatNodeName();
        }

        /// <summary>
        /// On close of this project every static subscription is removed, and a running carver is
        /// cancelled and detached.
        /// </summary>
        private void ProjectServiceProjectClosing(object sender, ProjectEventArgs e)
        {
            if (ProjectId != e.ProjectState.Guid)
            {
                return;
            }

            CarvingService.ImageCarverAdded -= CarvingServiceImageCarvingAdded;
            CarvingService.ImageCarverRemoved -= CarvingServiceImageCarvingRemoved;
            ProjectService.ProjectClosing -= ProjectServiceProjectClosing;
            ProjectService.ProjectLoaded -= ProjectServiceProjectLoaded;
            if (_imagesCarver != null)
            {
                _imagesCarver.Cancel();
                _imagesCarver.Progress -= ImagesCarverProgress;
                _imagesCarver = null;
            }
        }

        /// <summary>
        /// Callbacks after the carver is detached are ignored.
        /// </summary>
        private void ImagesCarverProgress(int stage, int percentage)
        {
            if (_imagesCarver == null)
            {
                return;
            }

            if (_lastStage != stage)
            {
                ServiceLog.Info("Images Carver: Stage changed from {0} to {1}.", _lastStage, stage);
                _lastStage = stage;
            }

            // The title uses the carver's Stage property; the stage argument is only compared with
            // _lastStage for logging.
            FormatNodeName(_imagesCarver.Stage, percentage);
        }

        private void ProjectServiceProjectLoaded(object sender, ProjectEventArgs e)
        {
            if (ProjectId == e.ProjectState.Guid)
            {
                // Enables the node when the project has images or the carved image file system
                // already has children.
                if (e.ProjectState.DataStore.Images.Count > 0 || _fileSystem.Children.Count > 0 )
                {
                    IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// With no carver the title is just the localized name; with one it adds the initializing
        /// fragment.
        /// </summary>
        private void FormatNodeName()
        {
            if (_imagesCarver == null)
            {
                Title = LocalizedName;
                return;
            }
            
            Title = string.Format("{0}{1}", LocalizedName, string.Format(" - {0}...", _localizedInitializing));
        }

        /// <summary>
        /// Stage 0 shows the next-stage message. Otherwise, for example, stage 2 at 40 percent in
        /// non-full mode gives the name, the stage label and "2/3 - 40%...".
        /// </summary>
        private void FormatNodeName(int stage, int percentage)
        {
            var sb = new StringBuilder();
            sb.AppendFormat("{0}", LocalizedName);
            if (stage == 0)
            {
                sb.AppendFormat(" - {0}...", _localizedInitializingNextStage);
            }
            else
            {
                sb.AppendFormat(" - {0}: {1}/{2} - {3}%...", _localizedStage, stage, _isFull ? 5 : 3, percentage);
            }
            Title = sb.ToString();
        }

        /// <summary>
        /// When idle with no images, opening starts carving through the application command if it
        /// can execute; with images it opens normally. A running carver with no images does
        /// nothing.
        /// </summary>
        protected override void OnOpen()
        {
            if (_imagesCarver == null && Count == 0)
            {
                if (ApplicationCommands.ImageCarvingCommand.CanExecute(null))
                {
                    ApplicationCommands.ImageCarvingCommand.Execute(null);
                }
            }
            else if (Count > 0)
            {
                base.OnOpen();
            }
        }

        private void CancelCommandExecute()
        {
            if (_imagesCarver != null)
            {
                _imagesCarver.Cancel();
            }
        }

        #region ITreeNodePresenter implementation

        public override bool CanBeViewed
        {
            get
            {
                return Collection.Count > 0;
            }
        }
        #endregion

        /// <summary>
        /// Base menu entries appear only when images exist. A running carver adds Cancel;
        /// otherwise, after a first run, "carve again" is added, plus dump when Count is above
        /// zero.
        /// </summary>
        protected override void OnRefreshMenuItems()
        {
            if (Collection.Count > 0)
            {
                base.OnRefreshMenuItems();
            }

            if (_imagesCarver != null)
            {
                MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("GlobalCancel"), CancelCommand));
            }
            else if (!_isFirstTime)
            {
                MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("CarvingImagesCarveAgain"), ApplicationCommands.ImageCarvingCommand));

                if (Count > 0)
                {
                    MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeDump"), DumpImagesCommand));
                }
            }
        }        
        private void DumpImagesCommandExecute()
        {
            DumpImages();
        }

        /// <summary>
        /// Dumps the whole carved image file system without zipping, for this node's project state.
        /// </summary>
        private void DumpImages()
        {
            FileSystemDumpService.Dump(_fileSystem, false, _projectState);
        }

        /// <summary>
        /// Only the hex display gets content, built from the collection with the "Image" label;
        /// every other display method gets an empty sequence.
        /// </summary>
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Hex)
            {
                return DataFilesController.GetDataContents(_projectState.Guid, Collection, displayMethod, "Image", true);
            }
            
            return Enumerable.Empty<IDataContent>();
        }
        protected override void OnDispose(bool disposing)
        {
            if(IsDisposed)
            {
                return;
            }

            // Handlers and references are released only when disposing is true. A call with
            // disposing set to false passes straight to the base.
            if(disposing)
            {
                _projectState = null;
                if(_imagesCarver != null)
                {
                    _imagesCarver.Progress -= ImagesCarverProgress;
                }
                _imagesCarver = null;
                _fileSystem = null;
                CarvingService.ImageCarverAdded -= CarvingServiceImageCarvingAdded;
                CarvingService.ImageCarverRemoved -= CarvingServiceImageCarvingRemoved;
                ProjectService.ProjectClosing -= ProjectServiceProjectClosing;
                ProjectService.ProjectLoaded -= ProjectServiceProjectLoaded;
            }

            base.OnDispose(disposing);
        }

    }
}
