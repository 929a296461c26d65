/*
 * Tree node for images carved from a project. Its collection is the children of the "Images"
 * carved file system, and its title shows either the item count or the carving progress. Carver
 * add and remove events and project load and close events are all filtered to this node's project.
 * An attached carver reports progress into the title until it is removed. Closing the project
 * detaches every handler and cancels a running carver.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Common.Resources;
using Data;
using Infrastructure.Interfaces.Data;
using Logic.Services.Carving;
using Logic.Services.Project;
using Data.Files;
using Microsoft.Practices.Prism.Commands;
using Presentation.Commands;
using Presentation.DataControllers;
using Presentation.ViewModels.Node;
using Presentation.ViewModels.Project;
using Utils.Collections;
using WPFComponents.ViewModels;
using IDataContent = Infrastructure.Interfaces.Data.IDataContent;
using Node = Data.Files.Node;



namespace Presentation.ViewModels.Tree
{
	public class ImageCarvingNode : CollectionNode
	{
		private readonly ProjectState _projectState;
		private readonly FileSystem _fileSystem;

		private static readonly string _localizedInitializing = ResourceService.GetString("GlobalInitializing");
		private static readonly string _localizedInitializingNextStage = ResourceService.GetString("CarvingImagesInitializingNextStage");
		private static readonly string _localizedStage = ResourceService.GetString("CarvingImagesStage");

		private ImagesCarver _imagesCarver;
		/// <summary>
		/// The last stage seen, starting at 0. It is used only to log stage changes.
		/// </summary>
		private int _lastStage;
		/// <summary>
		/// Chooses the stage total shown in the title: 5 when the carver is full, 3 otherwise.
		/// </summary>
		private bool _isFull;
		/// <summary>
		/// Stays true until the first carver attaches, and it hides the carve again and dump menu
		/// items.
		/// </summary>
		private bool _isFirstTime = true;

		/// <summary>
		/// The node starts disabled and expanded. It is enabled only by a ProjectLoaded event for
		/// this project when the project already holds images.
		/// </summary>
		public ImageCarvingNode(ProjectState projectState, BaseNode parent)
			: base(projectState.Guid, ((FileSystem)projectState.DataStore.CarvedFileSystems["Images"]).Children, parent, ResourceService.GetString("GlobalImages"), "pack://application:,,,/Presentation;component/Resources/Images/Tree/CarvedImage.png")
		{
			IsExpanded = true;
			IsEnabled = false;
			IsCountVisible = true;

			_fileSystem = projectState.DataStore.CarvedFileSystems["Images"];

			// Events subscription
			CarvingService.ImageCarverAdded += CarvingServiceImageCarvingAdded;
			CarvingService.ImageCarverRemoved += CarvingServiceImageCarvingRemoved;
			ProjectService.ProjectClosing += ProjectServiceProjectClosing;
			ProjectService.ProjectLoaded += ProjectServiceProjectLoaded;

			_projectState = projectState;

			CancelCommand = new DelegateCommand(CancelCommandExecute);
			DumpImagesCommand = new DelegateCommand(DumpImagesCommandExecute);
		}

		#region Properties

		private System.Windows.Input.ICommand CancelCommand { get; set; }
		private System.Windows.Input.ICommand DumpImagesCommand { get; set; }
		public override bool CanBeOpened
		{
			get { return true; }
		}

		#endregion

		#region Events Handling

		private void CarvingServiceImageCarvingAdded(ProjectState projectState, ImagesCarver imagesCarver)
		{
			if (_projectState.Guid != projectState.Guid)
				return;

			// Each attached carver gives the node a new Id and subscribes to its progress. It also
			// records whether the run is full, which sets the stage total.
			Id = Guid.NewGuid();
			_isFirstTime = false;
			_imagesCarver = imagesCarver;
			_imagesCarver.Progress += ImagesCarver_Progress;
			_isFull = _imagesCarver.IsFull;

			FormatNodeName();
		}

		private void CarvingServiceImageCarvingRemoved(ProjectState projectState, ImagesCarver imagesCarver)
		{
			if (projectState.Guid != _projectState.Guid)
				return;

			global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Info, "Image Carving finished, runtime: {0:hh\\:mm\\:ss\\.ff}", imagesCarver.ExtractTime);

			// The stored carver is used, not the argument, to detach progress before clearing it.
			_imagesCarver.Progress -= ImagesCarver_Progress;
			_imagesCarver = null;

			FormatNodeName();
		}

		private void ProjectServiceProjectClosing(object sender, Infrastructure.Events.Project.ProjectEventArgs e)
		{
			if (ProjectId != e.ProjectState.Guid)
				return;

			CarvingService.ImageCarverAdded -= CarvingServiceImageCarvingAdded;
			CarvingService.ImageCarverRemoved -= CarvingServiceImageCarvingRemoved;
			ProjectService.ProjectClosing -= ProjectServiceProjectClosing;
			ProjectService.ProjectLoaded -= ProjectServiceProjectLoaded;

			// The carver is cancelled before its progress handler is detached.
			if (_imagesCarver != null)
			{
				_imagesCarver.Cancel();
				_imagesCarver.Progress -= ImagesCarver_Progress;
				_imagesCarver = null;
			}
		}

		private void ImagesCarver_Progress(int stage, int percentage)
		{
			// Progress that arrives after the carver is detached is ignored.
			if (_imagesCarver == null)
				return;

			if (_lastStage != stage)
			{
				global::Services.Logger.ServiceLog.Info("Images Carver: Stage changed from {0} to {1}.", _lastStage, stage);
				_lastStage = stage;
			}

			// Passes the carver's Stage property rather than the stage argument.
			FormatNodeName(_imagesCarver.Stage, percentage);
		}

		private void ProjectServiceProjectLoaded(object sender, Infrastructure.Events.Project.ProjectEventArgs e)
		{
			if (ProjectId != e.ProjectState.Guid)
				return;

			if (e.ProjectState.DataStore.Images.Count > 0)
				IsEnabled = true;
		}

		#endregion

		#region Format Name Methods

		/// <summary>
		/// Without a carver, the title is the name plus the count, for example " (12)" for 12
		/// items. While a carver is attached, the title shows the initializing text instead.
		/// </summary>
		private void FormatNodeName()
		{
			string text = _imagesCarver == null
							  ? string.Format(" ({0})", Collection.Count)
							  : string.Format(" - {0}...", _localizedInitializing);

			// Set title
			Title = string.Format("{0}{1}", LocalizedName, text);
		}

		/// <summary>
		/// For example, stage 2 of a full run at 40% with 12 items gives "name (12) - stage text:
		/// 2/5 - 40%...". Stage 0 shows the next-stage initializing text instead.
		/// </summary>
		private void FormatNodeName(int stage, int percentage)
		{
			var builder = new StringBuilder();
			builder.AppendFormat("{0} ({1})", LocalizedName, Collection.Count);

			if (stage == 0)
				builder.AppendFormat(" - {0}...", _localizedInitializingNextStage);
			else
				builder.AppendFormat(" - {0}: {1}/{2} - {3}%...", _localizedStage, stage, _isFull ? 5 : 3, percentage);

			// Set title
			Title = builder.ToString();
		}

		#endregion

		protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
		{
			// Starts carving only when no carver runs, nothing is carved and the command can
			// execute. Otherwise the base handling runs only when items exist, so a double-click
			// during a first carve with no items does nothing.
			if (_imagesCarver == null && Count == 0 && ApplicationCommands.ImageCarvingCommand.CanExecute(null))
				ApplicationCommands.ImageCarvingCommand.Execute(null);
			else if (Count > 0)
				base.OnMouseDoubleClick(e);
		}

		private void CancelCommandExecute()
		{
			if (_imagesCarver != null)
				_imagesCarver.Cancel();
		}

		protected override void RefreshMenuItems()
		{
			// The bulk operation wraps both the base items and the additions.
			MenuItems.BeginBulkOperation();
			base.RefreshMenuItems();

			// Cancel appears only while carving runs. Carve again, and dump when items exist,
			// appear only after a carver has attached. Before the first carve, only the base items
			// are shown.
			if (_imagesCarver != null)
			{
				// Cancel
				MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("GlobalCancel"), CancelCommand, null));
			}
			else if (!_isFirstTime)
			{
				// Carve Again
				MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("CarvingImagesCarveAgain"), ApplicationCommands.ImageCarvingCommand, null));

				// Dump
				if (Count > 0)
					MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeDump"), DumpImagesCommand, null));
			}

			MenuItems.EndBulkOperation();
		}

		#region Dump

		private void DumpImagesCommandExecute()
		{
			DumpImages();
		}

		private void DumpImages()
		{
			Services.FileSystemDump.FileSystemDumpService.Dump(_fileSystem, false, _projectState);
		}

		#endregion

		public override IEnumerable<IDataContent> GetDataContents(Infrastructure.DisplayMethod displayMethod)
		{

			// Only RawData yields contents. Any other method returns an empty sequence, so a
			// selection-driven AppendData with Added returns early for this node.
			if (displayMethod == Infrastructure.DisplayMethod.RawData)
				return DataFilesController.GetDataContents(Collection, displayMethod, "Image");

			return Enumerable.Empty<IDataContent>();
		}
	}
}
