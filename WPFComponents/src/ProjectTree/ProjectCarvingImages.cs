/*
 * Shows one project's carved "Images" file system as a tree node and starts image carving from it.
 * The constructor subscribes to static carving-service and project-service events, and the handler
 * for this project's closing detaches them again. While a carver for this project is set,
 * `_imagesCarver` holds it and its Progress events rewrite the caption with stage and percentage.
 * Once it is removed, the caption shows the image count instead. `_imagesCarver` and `_isVirgin`
 * decide what opening the node does and which context-menu items appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Common.Resources;
using Data;
using Data.Files;
using Data.Tags;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.Services.Carving;
using Microsoft.Practices.Prism.Events;
using Services.Logger;
using Services.Messages;
using Services.Trace;
using System.Threading.Tasks;
using System.Threading;
using Utils.Collections;
using WPFComponents.Core;
using WPFComponents.DataControllers;
using WPFComponents.Services.FileSystemDump;
using WPFComponents.Workspace;
using WPFComponents.Workspace.Command;

namespace WPFComponents.ProjectTree
{
	internal class ProjectCarvingImages : ProjectNode, INamed
	{
		private static readonly string GlobalImagesResource = ResourceService.GetString("GlobalImages");
		private static readonly string StageResource = ResourceService.GetString("CarvingImagesStage");

		private readonly ProjectState _projectState;
		private ImagesCarver _imagesCarver;
		/// <summary>
		/// Copied from the carver when it is added; it picks the total stage count shown in the
		/// caption (5 when full, otherwise 3).
		/// </summary>
		private bool _isFull;
		/// <summary>
		/// Stays true until a carver for this project is first added; while true, the context menu
		/// offers neither "carve again" nor dump.
		/// </summary>
		private bool _isVirgin = true;
		/// <summary>
		/// Guid.Empty until the first carver is added, then a fresh value for each run; it is
		/// passed as DocumentGuid to CarveImagesCommand.
		/// </summary>
		private Guid _guid;
		/// <summary>
		/// Last stage number seen in Progress, kept only so stage transitions are logged once each.
		/// </summary>
		private int _lastStage;
		private IEventAggregator _eventAggregator;

		public override Guid Guid
		{
			get { return _guid; }
		}

		/// <summary>
		/// Fails fast without an event aggregator. The node starts disabled, and its static event
		/// subscriptions stay in place until this project closes.
		/// </summary>
		public ProjectCarvingImages(ProjectState projectState)
			: base(ProjectNodeType.CarvingImages, string.Empty)
		{
			_eventAggregator = ServiceManager.Get<IEventAggregator>();
			if (_eventAggregator == null)
			{
				throw new Exception("IEventAggregator is missing");
			}

			IsEnabled = false;
			CarvingService.ImageCarverAdded += CarvingServiceImageCarvingAdded;
			CarvingService.ImageCarverRemoved += CarvingServiceImageCarvingRemoved;
			Logic.Services.Project.ProjectService.ProjectClosing += ProjectServiceProjectClosing;
			Logic.Services.Project.ProjectService.ProjectLoaded += ProjectServiceProjectLoaded;
			_projectState = projectState;
			Text = GlobalImagesResource;
		}

		/// <summary>
		/// Looks the file system up by name on every access, so each caller should read it once;
		/// callers treat a null result as no images yet.
		/// </summary>
		private FileSystem ImagesFileSystem
		{
			get
			{
				FileSystem images;
				_projectState.DataStore.CarvedFileSystems.TryGetByName("Images", out images);
				return images;
			}
		}

		private void ProjectServiceProjectLoaded(object sender, Infrastructure.Events.Project.ProjectEventArgs e)
		{
		}

		/// <summary>
		/// Events whose node belongs to another project's data store are ignored; a node without
		/// FileSystem or DataStore passes the filter. An added "Image" tag only flags a refresh
		/// when no carver is running and none is already pending.
		/// </summary>
		private void TagsServiceCarvedTagAction(TagActionEventArgs eventArgs)
		{
			if (eventArgs.Node.FileSystem != null
				&& eventArgs.Node.FileSystem.DataStore != null
				&& eventArgs.Node.FileSystem.DataStore.ProjectState != _projectState)
			{
				return;
			}
			if (eventArgs.Node.Tags.Contains("Image")
				&& eventArgs.Action == TagAction.Add
				&& _imagesCarver == null
				&& !NeedsRefresh)
			{
				NeedsRefresh = true;
			}
		}

		private bool _needsRefresh;
		private readonly object _refreshSync = new object();

		/// <summary>
		/// Lock-guarded flag that debounces caption updates. Setting true starts a task that sets
		/// it false about 5 s later, and setting false queues FormatNodeName on the UI thread. For
		/// example, 40 image tags added within 2 s trigger one refresh, because the tag handler
		/// skips while the flag is true.
		/// </summary>
		private bool NeedsRefresh
		{
			get
			{
				// lockTaken ensures Monitor.Exit runs only if Enter actually acquired the lock,
				// even if Enter throws.
				bool lockTaken = false;
				bool ret;
				try
				{
					Monitor.Enter(_refreshSync, ref lockTaken);
					ret = _needsRefresh;
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(_refreshSync);
					}
				}
				return ret;
			}
			set
			{
				bool lockTaken = false;
				try
				{
					Monitor.Enter(_refreshSync, ref lockTaken);
					_needsRefresh = value;
					if (value)
					{
						Task.Factory.StartNew(TaskRefreshCaption);
					}
					else
					{
						WorkspaceManager.SafeThreadAsyncCall(FormatNodeName);
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(_refreshSync);
					}
				}
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread, so the sleep delays only the refresh and never blocks the
		/// UI.
		/// </summary>
		private void TaskRefreshCaption()
		{
			Thread.Sleep(5000);
			NeedsRefresh = false;
		}

		private void ProjectServiceProjectClosing(object sender, Infrastructure.Events.Project.ProjectEventArgs e)
		{
			// Only the closing of this node's own project detaches its handlers.
			if (e.ProjectState == _projectState)
			{
				CarvingService.ImageCarverAdded -= CarvingServiceImageCarvingAdded;
				CarvingService.ImageCarverRemoved -= CarvingServiceImageCarvingRemoved;
				Logic.Services.Project.ProjectService.ProjectClosing -= ProjectServiceProjectClosing;
				Logic.Services.Project.ProjectService.ProjectLoaded -= ProjectServiceProjectLoaded;
			}
		}

		/// <summary>
		/// Unhooks Progress from the stored carver and clears it, so the caption returns to the
		/// count and the menu offers "carve again". The trace formats the runtime as hh:mm:ss.ff.
		/// </summary>
		private void CarvingServiceImageCarvingRemoved(ProjectState projectState, ImagesCarver imagesCarver)
		{
			if (projectState == _projectState)
			{
				TraceService.Trace(TraceLevel.Info, "Image Carving finished, runtime: {0:hh\\:mm\\:ss\\.ff}", imagesCarver.ExtractTime);
				_imagesCarver.Progress -= ImagesCarverProgress;
				_imagesCarver = null;

				FormatNodeName();
			}
		}

		/// <summary>
		/// Each run for this project gets a new Guid. `_isVirgin` becomes false, which enables the
		/// post-run menu items later.
		/// </summary>
		private void CarvingServiceImageCarvingAdded(ProjectState projectState, ImagesCarver imagesCarver)
		{
			if (projectState == _projectState)
			{
				_guid = Guid.NewGuid();
				_isVirgin = false;
				_imagesCarver = imagesCarver;
				_imagesCarver.Progress += ImagesCarverProgress;
				_isFull = _imagesCarver.IsFull;

				FormatNodeName();
			}
		}

		/// <summary>
		/// Returns early once the tree view is gone or disposed. The stage argument drives only the
		/// change log, while the caption uses the carver's own Stage property.
		/// </summary>
		private void ImagesCarverProgress(int stage, int percangate)
		{
		    if (TreeView == null || TreeView.IsDisposed) return;
			if (_imagesCarver != null)
			{
				if(_lastStage != stage)
				{
					ServiceLog.Info("Images Carver: Stage changed from {0} to {1}.", _lastStage, stage);
					_lastStage = stage;
				}
				FormatNodeName(_imagesCarver.Stage, percangate);
			}
		}

		/// <summary>
		/// True only when "Images" exists and has at least one child.
		/// </summary>
		internal override bool CanOpen
		{
			get { return ImagesFileSystem != null && ImagesFileSystem.Children.Count > 0; }
		}

		/// <summary>
		/// Opening starts carving instead of showing content only when the feature is licensed, the
		/// workspace is not a reader, no carver is running and "Images" is missing or empty;
		/// otherwise the base open runs.
		/// </summary>
		internal override void OnOpen()
		{
			if (ServiceManager.Get<ILicenseService>().IsFeatureAllowed("ImageCarving") &&
                WorkspaceManager.IsUFEDReader == false && _imagesCarver == null)
			{
				if (ImagesFileSystem == null ||
					(ImagesFileSystem != null && ImagesFileSystem.Children.Count == 0))
				{
					CarveImages();
				    return;
				}
			}

			base.OnOpen();
		}

		private void CarveImages()
		{
			// DocumentGuid takes the current `_guid`, which is Guid.Empty before the first run.
			var commandBase = new CarveImagesCommand(_projectState) { DocumentGuid = Guid };
			commandBase.Run();
		}

		/// <summary>
		/// Caption when idle, e.g. with 12 images: "&lt;GlobalImages&gt; (12)". A missing
		/// "Images" counts as 0.
		/// </summary>
		private void FormatNodeName()
		{
			// While a carver is set, the count is replaced by the initializing text.
			string image = _imagesCarver == null
				? string.Format(" ({0})", ImagesFileSystem != null ? ImagesFileSystem.Children.Count : 0)
				: string.Format(" - {0}...", ResourceService.GetString("GlobalInitializing"));

			Text = string.Format("{0}{1}", GlobalImagesResource, image);
		}

		/// <summary>
		/// Example: 12 images, full mode, stage 2 at 40% gives "&lt;GlobalImages&gt; (12) -
		/// &lt;CarvingImagesStage&gt;: 2/5 - 40%...". Stage 0 shows the next-stage initializing
		/// text instead.
		/// </summary>
		private void FormatNodeName(int stage, int percentage)
		{
			FileSystem images = ImagesFileSystem;
			string name = string.Format(" ({0})", images != null ? images.Children.Count : 0);
			if (stage == 0)
			{
				name += string.Format(" - {0}...", ResourceService.GetString("CarvingImagesInitializingNextStage"));
			}
			else
			{
				name += string.Format(" - {0}: {1}/{2} - {3}%...", StageResource, stage, _isFull ? 5 : 3, percentage);
			}
			Text = string.Format("{0}{1}", GlobalImagesResource, name);
		}

		/// <summary>
		/// A running carver gets Cancel. After at least one run, the menu offers "carve again",
		/// plus dump when "Images" has children; that indexer expects "Images" to exist.
		/// </summary>
		protected override void ModifyContextMenu(ContextMenu contextMenu)
		{
			if (_imagesCarver != null)
			{
				contextMenu.MenuItems.Add(ResourceService.GetString("GlobalCancel"), Cancel);
			}
			else if (!_isVirgin)
			{
				contextMenu.MenuItems.Add(ResourceService.GetString("CarvingImagesCarveAgain"),
					(s, e) => { CarveImages(); });

				if (_projectState.DataStore.CarvedFileSystems["Images"].Children.Count > 0)
				{
					contextMenu.MenuItems.Add(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeDump"),
						(s, e) => { DumpImages(); });
				}
			}
		}

		private void DumpImages()
		{
			var images = _projectState.DataStore.CarvedFileSystems["Images"];

			FileSystemDumpService.Dump(images, false, _projectState);
		}

		/// <summary>
		/// The null check covers the carver being cleared by the removed event after the menu was
		/// built.
		/// </summary>
		private void Cancel(object sender, EventArgs e)
		{
			if (_imagesCarver != null)
			{
				_imagesCarver.Cancel();
			}
		}

		/// <summary>
		/// Only the grid view has content; every other display method returns an empty sequence.
		/// "Images" must exist here, since its Children is read directly.
		/// </summary>
		public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
		{
			if (displayMethod == DisplayMethod.Grid)
			{
				FileSystem fileSystem;
				_projectState.DataStore.CarvedFileSystems.TryGetByName("Images", out fileSystem);
				NodeCollection nodes = fileSystem.Children;
				return DataFilesController.GetDataContents(_projectState.Guid, nodes, displayMethod, "Image", true);
			}
			return Enumerable.Empty<IDataContent>();
		}

		/// <summary>
		/// Name for INamed, with the live child count of "Images" appended in parentheses.
		/// </summary>
		string INamed.Name
		{
			get { return ResourceService.GetString("GlobalCarvedImages") + " (" + _projectState.DataStore.CarvedFileSystems["Images"].Children.Count + ")"; }
		}
	}
}
