/*
 * Project-tree node for one project's carved images. Its caption shows either the carved image
 * count or a running carve's progress. The constructor subscribes to static carving and project
 * events, and every handler ignores other projects. A carver-added event stores the carver and
 * hooks its Progress event, progress rewrites the caption, and carver-removed unhooks the carver
 * and restores the count. Opening the node may start a carve, and the context menu depends on
 * whether a carver is running or one has ever started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Common.Resources;
using Data;
using Data.Files;
using Data.Tags;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Data;
using Logic.Services.Carving;
using Logic.Services.Project;
using Microsoft.Practices.Prism.Events;
using Presentation.Core;
using Presentation.Properties;
using Presentation.Services;
using Presentation.Services.FileSystemDump;
using Presentation.Workspace;
using Presentation.Workspace.Command;
using Services.Application;
using Services.Logger;
using Services.Trace;

namespace Presentation.ProjectTree
{
    internal class ProjectCarvingImages : ProjectNode, INamed
    {
        #region Fields

        readonly ProjectState _projectState;
        /// <summary>
        /// Non-null only between the carver-added and carver-removed events for this project;
        /// several members treat that as "carving in progress".
        /// </summary>
        ImagesCarver _imagesCarver;
        /// <summary>
        /// Stays true until a carver is added for this project during this node's lifetime; it
        /// gates the carve-again and dump menu items.
        /// </summary>
        bool _isVirgin = true;
        /// <summary>
        /// Copied from the carver when it starts; a full carve shows five stages in the caption,
        /// otherwise three.
        /// </summary>
        bool _isFull;
        /// <summary>
        /// Replaced on each carve start and used as the carve command's document Guid; before any
        /// carve starts it is Guid.Empty.
        /// </summary>
        Guid _guid;

        int _lastStage;

        bool _needsRefresh;
        readonly object _refreshSync = new object();
        private static readonly string GlobalImagesResource = ResourceService.GetString("GlobalImages");
        private static readonly string StageResource = ResourceService.GetString("CarvingImagesStage");
        private IEventAggregator _eventAggregator;

        #endregion

        #region Constructor

        public ProjectCarvingImages(ProjectState projectState)
            : base(ProjectNodeType.CarvingImages, string.Empty)
        {
            _eventAggregator = ServiceManager.Get<IEventAggregator>();

            if (_eventAggregator == null)
            {
                throw new Exception("IEventAggregator is missing");
            }

            IsEnabled = false;
            // These services are static, so the subscriptions stay in place until
            // ProjectServiceProjectClosing removes them for this node's project.
            CarvingService.ImageCarverAdded += CarvingServiceImageCarvingAdded;
            CarvingService.ImageCarverRemoved += CarvingServiceImageCarvingRemoved;
            ProjectService.ProjectClosing += ProjectServiceProjectClosing;
            ProjectService.ProjectLoaded += ProjectServiceProjectLoaded;

            _projectState = projectState;
            Text = GlobalImagesResource;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null when the project has no carved file system named Images, which CanOpen and OnOpen
        /// treat as nothing carved yet.
        /// </summary>
        private FileSystem ImagesFileSystem
        {
            get
            {
                FileSystem fs;
                _projectState.DataStore.CarvedFileSystems.TryGetByName("Images", out fs);
                return fs;
            }
        }

        // when a change in tags is commited, the carving node is refreshed.
        // however, the indexing service performs a new extraction for each app version installed (in order to reevaluate contats, chats etc)
        // since the tags service groups all extracted tags under the same commit, we get a flood of unnecessary refreshes.
        // this property is used to coalesce all such refreshes into a single one, 5000 ms from carving to refresh, 
        // thereby catching all indexing extraction for most real-life cases.
        private bool NeedsRefresh
        {
            get
            {
                lock (_refreshSync)
                {
                    return _needsRefresh;
                }
            }
            set
            {
                lock (_refreshSync)
                {
                    _needsRefresh = value;
                    if (value)
                    {
                        // Setting true queues TaskRefreshCaption on a pool thread. Setting false
                        // posts FormatNodeName to the UI thread, so each true is followed by one
                        // caption refresh about 5000 ms later.
                        Task.Factory.StartNew(TaskRefreshCaption);
                    }
                    else
                    {
                        WorkspaceManager.SafeThreadAsyncCall(FormatNodeName);
                    }
                }
            }
        }

        private void TaskRefreshCaption()
        {
            // delay the refresh so that it can coalesce many refreshes into one
            // see NeedsRefresh property for details
            Thread.Sleep(5000);
            // Going through the property rather than the field is what triggers the UI-thread
            // caption update.
            NeedsRefresh = false;
        }

        #endregion

        #region Events

        void ProjectServiceProjectLoaded(object sender, ProjectEventArgs e)
        {

        }

        /// <summary>
        /// Skips tag events from nodes whose data store belongs to another project; if the node's
        /// file system or data store is unknown, the event is not skipped. A refresh is scheduled
        /// only for an added Image tag while no carver runs and no refresh is pending, which
        /// collapses many commits into one.
        /// </summary>
        void TagsServiceCarvedTagAction(TagActionEventArgs eventArgs)
        {
            if (eventArgs.Node.FileSystem != null && eventArgs.Node.FileSystem.DataStore != null && eventArgs.Node.FileSystem.DataStore.ProjectState != _projectState)
            {
                return;
            }

            if (eventArgs.Node.Tags.Contains("Image") && eventArgs.Action == TagAction.Add && _imagesCarver == null && !NeedsRefresh)
            {
                NeedsRefresh = true;
            }
        }

        void ProjectServiceProjectClosing(object sender, ProjectEventArgs e)
        {
            // Only the closing of this node's own project detaches its handlers.
            if (e.ProjectState == _projectState)
            {
                CarvingService.ImageCarverAdded -= CarvingServiceImageCarvingAdded;
                CarvingService.ImageCarverRemoved -= CarvingServiceImageCarvingRemoved;
                ProjectService.ProjectClosing -= ProjectServiceProjectClosing;
                ProjectService.ProjectLoaded -= ProjectServiceProjectLoaded;
            }
        }

        void CarvingServiceImageCarvingRemoved(ProjectState projectState, ImagesCarver imagesCarver)
        {
            if (projectState == _projectState)
            {

                TraceService.Trace(TraceLevel.Debug, "Image Carving finished, runtime: {0:hh\\:mm\\:ss\\.ff}", imagesCarver.ExtractTime);
                // Progress is unhooked before the reference is dropped, so the finished carver can
                // no longer update this node; the count caption is then restored.
                _imagesCarver.Progress -= ImagesCarver_Progress;
                _imagesCarver = null;
                FormatNodeName();
            }
        }

        void CarvingServiceImageCarvingAdded(ProjectState projectState, ImagesCarver imagesCarver)
        {
            if (projectState == _projectState)
            {
                _guid = Guid.NewGuid();
                _isVirgin = false;
                _imagesCarver = imagesCarver;
                _imagesCarver.Progress += ImagesCarver_Progress;
                // _isFull is read once here, so the stage total shown in the caption stays fixed
                // for the whole run.
                _isFull = _imagesCarver.IsFull;
                FormatNodeName();
            }
        }

        void ImagesCarver_Progress(int stage, int percangate)
        {
            // Progress reports are ignored when the node has no live tree view or no carver is
            // registered.
            if (TreeView != null && !TreeView.IsDisposed)
            {
                if (_imagesCarver != null)
                {
                    if (_lastStage != stage)
                    {
                        ServiceLog.Info("Images Carver: Stage changed from {0} to {1}.", _lastStage, stage);
                        _lastStage = stage;
                    }
                    // The caption uses the carver's current Stage rather than the stage argument,
                    // together with the reported percentage.
                    FormatNodeName(_imagesCarver.Stage, percangate);
                }
            }
        }

        #endregion

        #region Overrides        

        #region Modified

        public override Guid Guid
        {
            get
            {
                return _guid;
            }
        }

        #endregion

        internal override bool CanOpen
        {
            get
            {
                return ImagesFileSystem != null && ImagesFileSystem.Children.Count > 0;
            }
        }

        internal override void OnOpen()
        {
            // A carve starts only when the ImageCarving feature is licensed, the application is
            // not running as a reader, no carve is in progress and no images exist yet. In every
            // other case the node opens normally.
            if (ServiceManager.Get<ILicenseService>().IsFeatureAllowed("ImageCarving") &&
                !ServiceManager.Get<ApplicationService>().IsUFEDReader && _imagesCarver == null)
            {
                if (ImagesFileSystem == null || (ImagesFileSystem != null && ImagesFileSystem.Children.Count == 0))
                {
                    CarveImages();
                }
                else
                {
                    base.OnOpen();
                }
            }
            else
            {
                base.OnOpen();
            }
        }

        private void CarveImages()
        {
            var command = new CarveImagesCommand(_projectState) { DocumentGuid = Guid };
            command.Run();
        }

        void FormatNodeName()
        {
            // While a carver is registered, the caption shows an initializing note. Otherwise it
            // shows the child count; for example, 42 carved images gives the images text followed
            // by " (42)".
            string name = _imagesCarver == null ? string.Format(" ({0})", _projectState.DataStore.CarvedFileSystems["Images"].Children.Count) : string.Format(" - {0}...", ResourceService.GetString("GlobalInitializing"));
            Text = string.Format("{0}{1}", GlobalImagesResource, name);
        }

        void FormatNodeName(int stage, int percentage)
        {
            string name = string.Format(" ({0})", _projectState.DataStore.CarvedFileSystems["Images"].Children.Count);
            if (stage == 0)
            {
                name += string.Format(" - {0}...", ResourceService.GetString("CarvingImagesInitializingNextStage"));
            }
            else
            {
                // Stage 0 shows a waiting-for-next-stage note. For example, stage 2 of a full
                // carve at 40% with 42 images appends " (42) - <stage text>: 2/5 - 40%...", and a
                // non-full carve shows /3 instead.
                name += string.Format(" - {0}: {1}/{2} - {3}%...", StageResource, stage, _isFull ? 5 : 3, percentage);
            }
            Text = string.Format("{0}{1}", GlobalImagesResource, name);
        }

        protected override void ModifyContextMenu(ContextMenu contextMenu)
        {
            // While a carve runs, Cancel is the only item; the early return keeps carve-again and
            // dump out of the menu.
            if (_imagesCarver != null)
            {
                contextMenu.MenuItems.Add(ResourceService.GetString("GlobalCancel"), Cancel);
                return;
            }
            // Carve again appears once any carve has started in this node's lifetime, and dump
            // appears only when the Images file system has children.
            if (!_isVirgin)
            {
                contextMenu.MenuItems.Add(ResourceService.GetString("CarvingImagesCarveAgain"), (s, e) => CarveImages());
                if (_projectState.DataStore.CarvedFileSystems["Images"].Children.Count > 0)
                {
                    contextMenu.MenuItems.Add(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeDump"), (s, e) => DumpImages());
                }
            }
        }

        void DumpImages()
        {
            var imagesFileSystem = _projectState.DataStore.CarvedFileSystems["Images"];
            FileSystemDumpService.Dump(imagesFileSystem, false, _projectState);
        }

        void Cancel(object sender, EventArgs e)
        {
            if (_imagesCarver != null)
            {
                // Cancel only asks the carver to stop; _imagesCarver is cleared later by the
                // carver-removed event.
                _imagesCarver.Cancel();
            }
        }

        #endregion

        #region INamed Members

        string INamed.Name
        {
            get { return ResourceService.GetString("GlobalCarvedImages") + " (" + _projectState.DataStore.CarvedFileSystems["Images"].Children.Count + ")"; }
        }

        #endregion

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // Only the tree view gets contents: the Images children are handed to
            // DataFilesController with the Image type. Every other display method gets an empty
            // sequence.
            if (displayMethod == DisplayMethod.TreeView)
            {
                FileSystem imagesFileSystem;
                _projectState.DataStore.CarvedFileSystems.TryGetByName("Images", out imagesFileSystem);
                NodeCollection nodes = imagesFileSystem.Children;
                return Presentation.DataControllers.DataFilesController.GetDataContents(nodes, displayMethod, "Image");
            }

            return Enumerable.Empty<IDataContent>();
        }
    }
}
