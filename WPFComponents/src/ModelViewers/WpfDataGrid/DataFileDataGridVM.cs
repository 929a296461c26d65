/*
 * View model for a virtualized WPF grid of file items. Each file item is a DataFileItem built from
 * a Node and its media codec. GetItemsProvider hands a DataFileDataProvider a snapshot of the
 * table data, together with SortHandler and FilterItem, and the provider calls Load or Unload as
 * items enter or leave a page. Every filter property setter calls the inherited RefreshFilter.
 * FilterItem reads the shared filter fields through a chain of early rejections, using either a
 * free-text search or typed advanced-search fields. The date-taken bounds are seeded from the
 * items' capture times the first time that filter is toggled. Initialize reads the table's tags
 * and carved state to decide which filter and bookmark controls are shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Input;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Data;
using Data.Core;
using Data.Files;
using Data.Models;
using Interfaces.Services;
using Logic.Core;
using Logic.Services.BitDefender;
using Logic.Services.FileSave;
using Logic.Services.Media;
using Logic.Services.Media.Codecs.GenericImage;
using Logic.Services.Project;
using Logic.Services.Reports;
using Services.Logger;
using Services.Messages;
using Services.Trace;
using WPFComponents.DataVirtualization;
using WPFComponents.ImageTable.AdvancedSearch;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;
using WPFComponents.WPFGrid;
using TraceLevel = Services.Trace.TraceLevel;
using ManualEvidence = Logic.Services.ManualEvidence;

namespace WPFComponents.ModelViewers.WpfDataGrid
{
	public class DataFileDataGridVM : WpfDataGridVM
	{
		#region Constants

		/// <summary>
		/// Builds half-hour time-of-day choices on first read and caches them. Hour runs 0, 0.5 …
		/// 23.5, giving 48 entries, and halves are exact in binary, so 23.5 is reached exactly.
		/// Each label is the short-time ("t") format of DateTime.MinValue plus the offset; for
		/// example, 13.5 becomes a 13:30 TimeSpan, labelled "1:30 PM" under en-US. The cache is
		/// static, so labels keep the culture in effect at first access.
		/// </summary>
		public KeyValuePair<string, TimeSpan>[] AvailableTimes
		{
			get
			{
				if (_availableTimes == null)
				{
					List<KeyValuePair<string, TimeSpan>> timesList = new List<KeyValuePair<string, TimeSpan>>(48);
					for (double hour = 0; hour <= 23.5; hour += 0.5)
					{
						TimeSpan ts = TimeSpan.FromHours(hour);
						DateTime dt = DateTime.MinValue + ts;
						timesList.Add(new KeyValuePair<string, TimeSpan>(dt.ToString("t"), ts));
					}

					_availableTimes = timesList.ToArray();
				}

				return _availableTimes;
			}
		}

		/// <summary>
		/// Shared by every instance; filled lazily by AvailableTimes.
		/// </summary>
		private static KeyValuePair<string, TimeSpan>[] _availableTimes;

		#endregion

		#region Fields

		/// <summary>
		/// Stays true until FilterDateTaken first changes; that first change seeds the date bounds
		/// from the data.
		/// </summary>
		private bool _firstDateTakenFilter = true;

		private ImageTable.FilterImageSize _filterImageSize;

		private bool _showExternalPlayButton;

		private bool _showImagePng;

		private bool _showImageBmp;

		private bool _showImageGif;

		private bool _showImageJpeg;

		private bool _filterImages;

		private ICommand _gotoFileCommand;

		private ICommand _copyFilePathCommand;

		private ICommand _openWithDefaultProgramCommand;

		private ICommand _clearDateTakenFilterCommand;

		private IMediaService _mediaService;

		private bool _filterHasMetadata;

		private bool _filterNoMetadata;

		private bool _filterHasLocation;

		private bool _filterNoLocation;

		private bool _enableDateTakenFilter;

		/// <summary>
		/// Holds a date at midnight after ResetDateTakenFilter; FilterItem adds
		/// _filterDateTakenFromTime to it unless the all-day flag is set.
		/// </summary>
		private DateTime? _filterDateTakenFrom;

		private DateTime? _filterDateTakenTo;

		private TimeSpan _filterDateTakenFromTime;

		private TimeSpan _filterDateTakenToTime;

		private bool _filterDateTakenAllDay;

		#endregion

		#region Properties

		/// <summary>
		/// Like the other filter setters here, this acts only on a real change and refreshes the
		/// filter before raising the notification. If both this and FilterNoMetadata are true,
		/// FilterItem rejects every item, because each item either has metadata or does not.
		/// </summary>
		public bool FilterHasMetadata
		{
			get { return _filterHasMetadata; }
			set
			{
				if (_filterHasMetadata != value)
				{
					_filterHasMetadata = value;
					RefreshFilter();
					OnPropertyChanged("FilterHasMetadata");
				}
			}
		}

		public bool FilterNoMetadata
		{
			get { return _filterNoMetadata; }
			set
			{
				if (_filterNoMetadata != value)
				{
					_filterNoMetadata = value;
					RefreshFilter();
					OnPropertyChanged("FilterNoMetadata");
				}
			}
		}

		public bool FilterHasLocation
		{
			get { return _filterHasLocation; }
			set
			{
				if (_filterHasLocation != value)
				{
					_filterHasLocation = value;
					RefreshFilter();
					OnPropertyChanged("FilterHasLocation");
				}
			}
		}

		public bool FilterNoLocation
		{
			get { return _filterNoLocation; }
			set
			{
				if (_filterNoLocation != value)
				{
					_filterNoLocation = value;
					RefreshFilter();
					OnPropertyChanged("FilterNoLocation");
				}
			}
		}

		/// <summary>
		/// On the first change, in either direction, the from/to bounds are filled from the data
		/// before the flag is stored and the filter refreshed. As a result, enabling the filter
		/// never runs with unset bounds.
		/// </summary>
		public bool FilterDateTaken
		{
			get { return _enableDateTakenFilter; }
			set
			{
				if (_enableDateTakenFilter != value)
				{
					if (_firstDateTakenFilter)
					{
						ResetDateTakenFilter();
						_firstDateTakenFilter = false;
					}

					_enableDateTakenFilter = value;
					RefreshFilter();
					OnPropertyChanged("FilterDateTaken");
				}
			}
		}

		public DateTime? FilterDateTakenFrom
		{
			get { return _filterDateTakenFrom; }
			set
			{
				if (_filterDateTakenFrom != value)
				{
					_filterDateTakenFrom = value;
					RefreshFilter();
					OnPropertyChanged("FilterDateTakenFrom");
				}
			}
		}

		public DateTime? FilterDateTakenTo
		{
			get { return _filterDateTakenTo; }
			set
			{
				if (_filterDateTakenTo != value)
				{
					_filterDateTakenTo = value;
					RefreshFilter();
					OnPropertyChanged("FilterDateTakenTo");
				}
			}
		}

		public TimeSpan FilterDateTakenFromTime
		{
			get { return _filterDateTakenFromTime; }
			set
			{
				if (_filterDateTakenFromTime != value)
				{
					_filterDateTakenFromTime = value;
					RefreshFilter();
					OnPropertyChanged("FilterDateTakenFromTime");
				}
			}
		}

		public TimeSpan FilterDateTakenToTime
		{
			get { return _filterDateTakenToTime; }
			set
			{
				if (_filterDateTakenToTime != value)
				{
					_filterDateTakenToTime = value;
					RefreshFilter();
					OnPropertyChanged("FilterDateTakenToTime");
				}
			}
		}

		public bool FilterDateTakenAllDay
		{
			get { return _filterDateTakenAllDay; }
			set
			{
				if (_filterDateTakenAllDay != value)
				{
					_filterDateTakenAllDay = value;
					RefreshFilter();
					OnPropertyChanged("FilterDateTakenAllDay");
				}
			}
		}

		public ICommand ClearDateTakenFilterCommand
		{
			get { return _clearDateTakenFilterCommand; }
		}

		public bool ShowExternalPlayButton
		{
			get { return _showExternalPlayButton; }
			set
			{
				if (_showExternalPlayButton != value)
				{
					_showExternalPlayButton = value;
					OnPropertyChanged("ShowExternalPlayButton");
				}
			}
		}

		/// <summary>
		/// Unlike the metadata setters, this raises the notification and logs before refreshing.
		/// </summary>
		public ImageTable.FilterImageSize FilterImageSize
		{
			get
			{
				return _filterImageSize;
			}
			set
			{
				if (_filterImageSize != value)
				{
					_filterImageSize = value;
					OnPropertyChanged("FilterImageSize");
					ServiceLog.Info("User change image size filter to {0}", _filterImageSize);
					RefreshFilter();
				}
			}
		}

		/// <summary>
		/// No equality check: every assignment, even of the same value, notifies and refreshes.
		/// </summary>
		public bool FilterImages
		{
			get { return _filterImages; }
			set
			{
				_filterImages = value;
				OnPropertyChanged("FilterImages");
				RefreshFilter();
			}
		}

		/// <summary>
		/// Like the other three format flags, this has no equality check and logs each assignment
		/// as "Added" or "Removed" according to the new value.
		/// </summary>
		public bool ShowImageJpeg
		{
			get
			{
				return _showImageJpeg;
			}
			set
			{
				_showImageJpeg = value;
				OnPropertyChanged("ShowImageJpeg");
				ServiceLog.Info("User {0} JPEG file filter", value ? "Added" : "Removed");
				RefreshFilter();
			}
		}

		public bool ShowImageGif
		{
			get
			{
				return _showImageGif;
			}
			set
			{
				_showImageGif = value;
				OnPropertyChanged("ShowImageGif");
				ServiceLog.Info("User {0} GIF file filter", value ? "Added" : "Removed");
				RefreshFilter();
			}
		}

		public bool ShowImageBmp
		{
			get
			{
				return _showImageBmp;
			}
			set
			{
				_showImageBmp = value;
				OnPropertyChanged("ShowImageBmp");
				ServiceLog.Info("User {0} BMP file filter", value ? "Added" : "Removed");
				RefreshFilter();
			}
		}

		public bool ShowImagePng
		{
			get
			{
				return _showImagePng;
			}
			set
			{
				_showImagePng = value;
				OnPropertyChanged("ShowImagePng");
				ServiceLog.Info("User {0} PNG file filter", value ? "Added" : "Removed");
				RefreshFilter();
			}
		}

		public ICommand PlayCommand { get; protected set; }

		/// <summary>
		/// Null when the current provider is not an ExcludeItemsProvider of DataFileItem. The
		/// report exclusion overrides below dereference it without a check.
		/// </summary>
		protected ExcludeItemsProvider<DataFileItem> DataFileItemsProvider
		{
			get { return ItemsProvider as ExcludeItemsProvider<DataFileItem>; }
		}

		/// <summary>
		/// Null unless the provider came from GetItemsProvider; SetFirstTimeSort dereferences it.
		/// </summary>
		protected DataFileDataProvider DataFileItemProvider
		{
			get { return ItemsProvider as DataFileDataProvider; }
		}

		#endregion

		#region Constructors

		public DataFileDataGridVM()
		{
			// The media service resolved here is used by WrapItem to look up a codec for each
			// Node.
			_mediaService = ServiceManager.Get<IMediaService>();
		}
		#endregion

		#region Event handlers

		/// <summary>
		/// File actions are added only when the current item is a DataFileItem. The command fields
		/// are assigned in InitializeCommands, so they are null if the menu opens before that runs.
		/// </summary>
		protected override void GridContextMenuIsOpening(Utils.MenuEventArgs args)
		{
			base.GridContextMenuIsOpening(args);

			DataFileItem item = SelectedItem as DataFileItem;
			if (item != null)
			{
				DataFileItemsHelper.SetImageContextMenu(
					item, args.MenuItems, _gotoFileCommand, _copyFilePathCommand, _openWithDefaultProgramCommand);
			}
		}

		private void GoToFile()
		{
			DataFileItem item = SelectedItem as DataFileItem;

			if (item != null)
				DataFileItemsHelper.GoToFile(item);
		}

		private void CopyFilePath()
		{
			DataFileItem item = SelectedItem as DataFileItem;

			if (item != null)
				DataFileItemsHelper.CopyFilePath(item);
		}

		private bool CanOpenWithDefaultProgram()
		{
			DataFileItem item = SelectedItem as DataFileItem;

			return item != null && DataFileItemsHelper.CanOpenWithDefaultProgram(item);
		}

		private void OpenWithDefaultProgram()
		{
			DataFileItem item = SelectedItem as DataFileItem;

			if (item != null)
				DataFileItemsHelper.OpenWithDefaultProgram(item);
		}

		/// <summary>
		/// Finds the row whose Node is the same object as the search match, compared by reference
		/// rather than equality. When nothing matches, the selection is left untouched. Selection
		/// is cleared and the item made current before SelectedItem is added back, so the selection
		/// ends up holding whatever SetCurrentItem made current.
		/// </summary>
		public override void SetGridSelection(WPFSearchMatch searchMatch, bool forceClearFilter)
		{
			IEnumerable<DataFileItem> dataFileItems = VirtualDataView.Collection.Cast<DataFileItem>();
			DataFileItem item = dataFileItems.FirstOrDefault(m => ReferenceEquals(m.Node, searchMatch.Item));
			if (item != null)
			{
				item.GetSelected(searchMatch);

				SelectedItems.Clear();
				SetCurrentItem(item, null);
				SelectedItems.Add(SelectedItem);
			}
		}
		#endregion

		#region Private methods
		protected override Func<object, object> GetAddCallBackFunc()
		{
			return WrapItem;
		}

		/// <summary>
		/// Anything that is not a Node maps to null. A Node is wrapped together with the codec the
		/// media service returns for it.
		/// </summary>
		private object WrapItem(object item)
		{
			Node node = item as Node;
			if (node != null)
			{
				return DataFileItem.GetFromCodec(node, _mediaService.GetCodec(node));
			}

			return null;
		}

		#endregion

		#region ItemsView handling
		/// <summary>
		/// The base commands are created first. The context-menu commands are stored in fields
		/// because GridContextMenuIsOpening passes them on rather than exposing them as properties.
		/// </summary>
		protected override void InitializeCommands()
		{
			base.InitializeCommands();

			_gotoFileCommand = new ActionCommand(GoToFile);
			_copyFilePathCommand = new ActionCommand(CopyFilePath);
			_openWithDefaultProgramCommand = new ActionCommand(OpenWithDefaultProgram, CanOpenWithDefaultProgram);
			_clearDateTakenFilterCommand = new ActionCommand(ExecuteClearDateTakenFilter, CanExecuteClearDateTakenFilter);

			PlayCommand = new ActionCommand<IList>(PlayCommand_Executed, PlayCommand_CanExecuted);
		}

		/// <summary>
		/// Enabled whenever either bound holds a value. ResetDateTakenFilter always sets both, so
		/// the command stays enabled after any reset until a bound is set to null through its
		/// property.
		/// </summary>
		private bool CanExecuteClearDateTakenFilter()
		{
			return _filterDateTakenFrom.HasValue || _filterDateTakenTo.HasValue;
		}

		private void ExecuteClearDateTakenFilter()
		{
			ResetDateTakenFilter();
			RefreshFilter();
		}

		/// <summary>
		/// Scans items that have metadata and a readable capture time, keeping the earliest and
		/// latest calendar dates. From becomes the earliest date at midnight, and To becomes the
		/// day after the latest date, so the whole last day is covered. For example, captures on
		/// day 2 at 14:10 and day 5 at 09:00 give From = day 2 00:00 and To = day 6 00:00. With no
		/// capture times at all, both bounds become today.
		/// </summary>
		private void ResetDateTakenFilter()
		{
			DateTime? minimumDateTaken = null;
			DateTime? maximumDateTaken = null;

			foreach (DataFileItem item in _tableData.Data.OfType<DataFileItem>())
			{
				if (item.HasMetaData)
				{
					DateTime dateTaken;
					if (CaptureTimeMetadataField.TryGetCaptureTime(item.Node.MetaData, out dateTaken))
					{
						// The stored value is truncated to its date but compared with the full
						// capture time. A later capture on the same day never replaces the
						// minimum, while the maximum is re-stored as the same date.
						if (minimumDateTaken == null || minimumDateTaken.Value > dateTaken)
							minimumDateTaken = dateTaken.Date;

						if (maximumDateTaken == null || maximumDateTaken.Value < dateTaken)
							maximumDateTaken = dateTaken.Date;
					}
				}
			}

			if (minimumDateTaken == null)
			{
				minimumDateTaken = DateTime.Today;
			}

			if (maximumDateTaken == null)
			{
				maximumDateTaken = DateTime.Today;
			}
			else
			{
				maximumDateTaken = maximumDateTaken.Value.AddDays(1);
			}

			// The fields are written directly instead of through the setters, so there is no
			// per-field RefreshFilter. Callers refresh afterwards: ExecuteClearDateTakenFilter
			// does so explicitly, and the FilterDateTaken setter refreshes after calling this.
			_filterDateTakenFrom = minimumDateTaken.Value;
			_filterDateTakenFromTime = TimeSpan.Zero;
			_filterDateTakenTo = maximumDateTaken.Value;
			_filterDateTakenToTime = TimeSpan.Zero;

			OnPropertyChanged("FilterDateTakenTo");
			OnPropertyChanged("FilterDateTakenFrom");
			OnPropertyChanged("FilterDateTakenToTime");
			OnPropertyChanged("FilterDateTakenFromTime");
		}

		/// <summary>
		/// ToList copies the table data at this moment, so the provider works on a snapshot. Later
		/// changes to _tableData.Data do not reach this provider. FilterItem and SortHandler are
		/// passed in so that paging, sorting and filtering all go through this view model.
		/// </summary>
		protected override ISelectableItemsProvider GetItemsProvider()
		{
			DataFileDataProvider itemProvider = new DataFileDataProvider(
				_tableData.Data.Cast<object>().ToList(),
				SortHandler,
				FilterItem,
				null);

			itemProvider.ItemAddedToPage += DataFileItemsProvider_ItemAddedToPage;
			itemProvider.ItemRemovedFromPage += DataProvider_ItemRemovedFromPage;
			return itemProvider;
		}

		/// <summary>
		/// Releases what Load acquired once the item leaves the virtualized page.
		/// </summary>
		private void DataProvider_ItemRemovedFromPage(DataFileItem item)
		{
			item.Unload();
		}

		/// <summary>
		/// Loads the item's content only when it is paged in. The current search highlights are
		/// applied at that point, so items that arrive later still show matches.
		/// </summary>
		private void DataFileItemsProvider_ItemAddedToPage(DataFileItem item)
		{
			item.Load();
			if (HighlightedMatches != null && HighlightedMatches.Count() > 0)
				item.SignHasMatches(HighlightedMatches);
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Base initialization runs first because the checks below read _tableData. Video or Audio
		/// tags show the external play button, and Image or Video tags show the metadata filters.
		/// If any item is carved, bookmark buttons are hidden and the image size and format filters
		/// stay off. Otherwise, Image tables get both image filters, and tables of
		/// InfectedDataFileItem hide bookmarks.
		/// </summary>
		public override void Initialize(object param)
		{
			base.Initialize(param);

			ShowBookmarkButtons = true;
			ShowAttachmentFilter = true;

			if (_tableData.Tags.Contains("Video") || _tableData.Tags.Contains("Audio"))
			{
				ShowExternalPlayButton = true;
			}

			if (_tableData.Tags.Contains("Image") || _tableData.Tags.Contains("Video"))
			{
				ShowMetadataFilters = true;
			}

			// Carved data does not show size reductions because the entire file is carved, not a section of a file
			if (!_tableData.Data.OfType<DataFileItem>().Any(df => df.Node.IsCarved))
			{
				if (_tableData.Tags.Contains("Image"))
				{
					ShowImageFilterSize = true;
					ShowImageFilterFormat = true;
				}

				if (_tableData.DataType == typeof(InfectedDataFileItem))
				{
					ShowBookmarkButtons = false;
				}
			}
			else
			{
				ShowBookmarkButtons = false;
			}
		}

		/// <summary>
		/// Acts on SelectedItem, not the list passed by the command. A null or non-file selection
		/// throws in the cast and is reported by the outer catch. Zero-length nodes only get a
		/// message. Otherwise, a background task writes the node's data to a temporary file and
		/// opens it through the shell, which picks the associated program; ErrorDialog lets the
		/// shell show its own failure dialog.
		/// </summary>
		private void PlayCommand_Executed(IList selectedItems)
		{
			bool messageWasDisplayed = false;
			try
			{
				DataFileItem item = (DataFileItem)SelectedItem;

				Node node = item.Node;

				if (node.Size == 0)
				{
					MessageService.Show("The file which you request to run does not contain any data in it");
					return;
				}

				new Task(() =>
				{
					try
					{
						string fileLocation = FileSaveService.EnsureDataInTempFile(node, "ExternalOpen");

						System.Diagnostics.Process p = new System.Diagnostics.Process();
						ProcessStartInfo startInfo = new ProcessStartInfo(fileLocation);
						startInfo.ErrorDialog = true;
						startInfo.UseShellExecute = true;
						p.StartInfo = startInfo;

						p.Start();
					}
					catch (Exception ex)
					{
						TraceService.Trace(
							TraceLevel.Error,
							"Error occured while trying to open file externally: {0}",
							ex.Message);

						ServiceLog.Error(ex);
						MessageService.Show(string.Format("Error occured while trying to open file externally: {0}", ex.Message), ResourceService.GetString("GlobalError"), MessageInput.Ok, MessageType.Error);
						messageWasDisplayed = true;
					}
				}, OperationThread.Background).Start();
			}
			catch (Exception ex)
			{
				if (!messageWasDisplayed)
				{
					TraceService.Trace(
						TraceLevel.Error,
						"Error occured while trying to open file externally: {0}",
						ex.Message);

					ServiceLog.Error(ex);
					MessageService.Show(string.Format("Error occured while trying to open file externally: {0}", ex.Message), ResourceService.GetString("GlobalError"), MessageInput.Ok, MessageType.Error);
				}
			}
		}

		/// <summary>
		/// Only the first passed item is checked. Play is allowed when that item is a DataFileItem,
		/// its Node has Data, and the save service is not already working on that data's Unique
		/// key.
		/// </summary>
		private bool PlayCommand_CanExecuted(IList selectedItems)
		{
			if (selectedItems != null && selectedItems.Count > 0)
			{
				DataFileItem item = selectedItems[0] as DataFileItem;
				return
					item != null &&
					item.Node.Data != null &&
					!FileSaveService.IsWorking(item.Node.Data.Unique);
			}
			return false;
		}

		/// <summary>
		/// Runs as a chain of early rejections: base filter, item type, selected state, deleted
		/// state, image size, image format, metadata, location and date taken. It then moves to
		/// either the simple text and attachment checks or the advanced-search fields. Only the
		/// explicit accept paths return true; anything that falls through reaches the final false.
		/// </summary>
		protected override bool FilterItem(object item)
		{
			if (!base.FilterItem(item))
			{
				return false;
			}

			DataFileItem dataFile = item as DataFileItem;
			if (dataFile == null)
				return false;

			if (!FilterBySelectedState(item))
			{
				return false;
			}

			if (FilterDeleted)
			{
				if (dataFile.Node.Deleted != DeletedState.Deleted)
				{
					return false;
				}
			}

			// Each size choice sets a minimum byte count: 30000 for Small, 100000 for Medium and
			// 500000 for Large. Any other enum value applies no size limit. For example, a node of
			// 120000 passes Small and Medium but is rejected under Large.
			if (ShowImageFilterSize)
			{
				switch (FilterImageSize)
				{
					case ImageTable.FilterImageSize.Small:
						{
							if (dataFile.Node.Size < 30000)
							{
								return false;
							}
						}
						break;
					case ImageTable.FilterImageSize.Medium:
						{
							if (dataFile.Node.Size < 100000)
							{
								return false;
							}
						}
						break;
					case ImageTable.FilterImageSize.Large:
						{
							if (dataFile.Node.Size < 500000)
							{
								return false;
							}
						}
						break;
				}
			}

			// The item passes only if its ImageFormat equals one of the checked formats. With no
			// format checked, or with a null ImageFormat, the item is rejected.
			if (ShowImageFilterFormat && FilterImages)
			{
				if (!((ShowImageJpeg && dataFile.ImageFormat != null && dataFile.ImageFormat.Equals(ImageFormat.Jpeg)) ||
					(ShowImageGif && dataFile.ImageFormat != null && dataFile.ImageFormat.Equals(ImageFormat.Gif)) ||
					(ShowImageBmp && dataFile.ImageFormat != null && dataFile.ImageFormat.Equals(ImageFormat.Bmp)) ||
					(ShowImagePng && dataFile.ImageFormat != null && dataFile.ImageFormat.Equals(ImageFormat.Png))))
				{
					return false;
				}
			}

			if (FilterHasMetadata && !dataFile.HasMetaData)
			{
				return false;
			}

			if (FilterNoMetadata && dataFile.HasMetaData)
			{
				return false;
			}

			// The location and date-taken checks apply only when the "no metadata" filter is off,
			// since items passing that filter have no metadata to test.
			if (!FilterNoMetadata)
			{
				MetaData nodeMetadata = dataFile.Node.MetaData;

				if (FilterHasLocation || FilterNoLocation)
				{
					bool doesNodeHasMetadata = LatLongMetadataField.CoordinatesExist(dataFile.Node);
					if (FilterHasLocation)
					{
						if (!doesNodeHasMetadata)
						{
							return false;
						}
					}
					if (FilterNoLocation)
					{
						if (doesNodeHasMetadata)
						{
							return false;
						}
					}
				}

				if (FilterDateTaken)
				{
					DateTime? filterDateTakenFrom = _filterDateTakenFrom;
					DateTime? filterDateTakenTo = _filterDateTakenTo;

					// With the filter enabled but both bounds null, no date check is made. Once
					// either bound exists, items without a readable capture time are rejected.
					if (filterDateTakenFrom != null || filterDateTakenTo != null)
					{
						DateTime dateTaken;
						if (!CaptureTimeMetadataField.TryGetCaptureTime(nodeMetadata, out dateTaken))
						{
							return false;
						}

						if (filterDateTakenFrom != null)
						{
							// The From bound is the stored date plus FilterDateTakenFromTime, or
							// the bare midnight date when all-day is on. For example, From = day 2
							// with FromTime 08:00 rejects a capture at day 2 07:59.
							if (!FilterDateTakenAllDay)
								filterDateTakenFrom = filterDateTakenFrom.Value.Add(FilterDateTakenFromTime);

							if (dateTaken < filterDateTakenFrom)
							{
								return false;
							}
						}

						if (filterDateTakenTo != null)
						{
							// The To bound adds FilterDateTakenToTime, or a whole day when all-day
							// is on. For example, To = day 5 with a zero time and all-day off
							// rejects captures later on day 5, while all-day moves the bound to
							// day 6 00:00. The comparison is inclusive, so a capture exactly at
							// the bound passes.
							if (!FilterDateTakenAllDay)
								filterDateTakenTo = filterDateTakenTo.Value.Add(FilterDateTakenToTime);
							else
								filterDateTakenTo = filterDateTakenTo.Value.AddDays(1);

							if (dateTaken > filterDateTakenTo)
							{
								return false;
							}
						}
					}
				}
			}

			if (!IsAdvancedSearch)
			{
				// An item counts as an attachment when its Node has at least one source event.
				bool isAttachment = dataFile.Node.SourceModels != null && dataFile.Node.SourceModels.Count > 0;

				if (FilterIsAttachment)
				{
					if (!isAttachment)
					{
						return false;
					}
				}

				// Requires at least one source event whose direction equals the chosen direction;
				// a Node without source models is rejected.
				if (AttachmentDirection != null)
				{
					if (dataFile.Node.SourceModels == null)
					{
						return false;
					}

					bool atachmentIsWanted = dataFile.Node.SourceModels.Any(e => e.Direction == AttachmentDirection);
					if (!atachmentIsWanted)
					{
						return false;
					}
				}

				if (FilterIsNotAttachment)
				{
					if (isAttachment)
					{
						return false;
					}
				}

				// Each source event is turned into a RelatedEventType from its owner's type, with
				// a count of zero and, for instant messages, the source application. The loop
				// stops at the first event the chosen types accept.
				if (AttachmentSearchTypes.HasValue)
				{
					if (dataFile.Node.SourceModels == null)
					{
						return false;
					}

					if (dataFile.Node.SourceModels.Count == 0)
					{
						return false;
					}

					bool hasAtachmentIsWanted = false;
					foreach(SourceEvent se in dataFile.Node.SourceModels)
					{
						InstantMessage msg = se.Owner as InstantMessage;
						hasAtachmentIsWanted = AttachmentSearchTypes.Filter(new RelatedEventType(se.Owner.GetType(), 0, msg != null ? msg.SourceApplication.Value : null));

						if (hasAtachmentIsWanted)
						{
							break;
						}
					}

					if (!hasAtachmentIsWanted)
					{
						return false;
					}
				}

				// With no free-text filter, every item that survived the checks above is accepted.
				if (string.IsNullOrEmpty(Filter))
				{
					return true;
				}

				string searchFilter = Filter.ToLower();
				if (string.IsNullOrEmpty(searchFilter))
				{
					return true;
				}

				{
					// Manual-evidence notes and, for infected items, the malware information and
					// type text are searched first. A hit there accepts the item before the common
					// fields are tried.
					var manualDataFileItem = dataFile as ManualEvidence.ManualEvidenceDataFileItem;
					if (manualDataFileItem != null)
					{
						if ((GetStringForSearch(manualDataFileItem.ManualEvidence.Note)).Contains(searchFilter))
						{
							return true;
						}
					}
					else
					{
						var infectedDataFileItem = dataFile as InfectedDataFileItem;
						if (infectedDataFileItem != null)
						{
							if ((GetStringForSearch(infectedDataFileItem.InfectedNode.MalwareInformation.Information)).Contains(searchFilter))
							{
								return true;
							}
							if ((GetStringForSearch(infectedDataFileItem.MalwareTypeString)).Contains(searchFilter))
							{
								return true;
							}
						}
					}

					// The bookmark text is empty for unbookmarked items, so those match only an
					// empty search, which was already accepted above.
					string bookmarkFormat = dataFile.IsBookmarked ? dataFile.Bookmark.Format : string.Empty;

					int sourceCount = dataFile.Node.SourceModels == null ? 0 : dataFile.Node.SourceModels.Count;
					IEnumerable<string> sourceModels = GetDataFileSourceModelNames(dataFile).Select(s => s.ToLower());
					// Checks in turn the name, path, size digits, each metadata value, the three
					// timestamps, bookmark text, source-event count and lowercased source-model
					// labels. For example, the filter "2048" matches a Size of 12048, and "3"
					// matches an item with three source events.
					if (
						GetStringForSearch(dataFile.Name).Contains(searchFilter) ||
						GetStringForSearch(dataFile.Node.AbsolutePath).Contains(searchFilter) ||
						(dataFile.Node.Size.ToString().Contains(searchFilter) ||
						dataFile.MetaData.FirstOrDefault(f => (GetStringForSearch(f.Value)).Contains(searchFilter)) != null ||
						(GetStringForSearch(dataFile.Node.CreationTime)).Contains(searchFilter) ||
						(GetStringForSearch(dataFile.Node.ModifyTime)).Contains(searchFilter) ||
						(GetStringForSearch(dataFile.Node.AccessTime)).Contains(searchFilter) ||
						(GetStringForSearch(bookmarkFormat)).Contains(searchFilter) ||
						(GetStringForSearch(sourceCount)).Contains(searchFilter) ||
						(sourceModels.Any(s => s.Contains(searchFilter.ToLower())))))
					{
						return true;
					}
				}
			}
			else
			{
				// Only fields holding a value take part. All over an empty set is true, so with no
				// filled fields every item passes this step.
				IEnumerable<SearchField> addtionalSearchFields = AdditionalSearchFields.Where(sf => sf.HasValue);

				// Each known name casts the field to the search-field type that GetFieldType
				// returns for it. A field of another type under the same name would throw
				// InvalidCastException here.
				bool check = addtionalSearchFields.All(f =>
				{
					if (f.Name == "RowCount")
					{
						// RowCount only matches items that actually carry a RowCount field.
						return (dataFile.Fields.ContainsKey("RowCount") && (((TextSearchField)f).Filter(dataFile.Fields["RowCount"].Value.ToString())));
					}
					if (f.Name == "Name")
					{
						return (((TextSearchField)f).Filter(dataFile.Name));
					}
					if (f.Name == "Path")
					{
						return (((TextSearchField)f).Filter(dataFile.Node.AbsolutePath));
					}
					if (f.Name == "Size")
					{
						return (((SizeSearchField)f).Filter(dataFile.Node.Size));
					}
					if (f.Name == "CountSourceModels")
					{
						return (((SizeSearchField)f).Filter(dataFile.Node.SourceModels == null ? 0 : dataFile.Node.SourceModels.Count));
					}
					if (f.Name == "MetaData")
					{
						return dataFile.MetaData.Any(m => ((TextSearchField)f).Filter(m.Value));
					}
					// When a timestamp is null, its branch is skipped and the lambda reaches the
					// final true, so items missing that time pass the field.
					if (f.Name == "Created" && dataFile.Node.CreationTime != null)
					{
						return (((DateTimeSearchField)f).Filter(dataFile.Node.CreationTime.Value));
					}
					if (f.Name == "Modified" && dataFile.Node.ModifyTime != null)
					{
						return (((DateTimeSearchField)f).Filter(dataFile.Node.ModifyTime.Value));
					}
					if (f.Name == "Accessed" && dataFile.Node.AccessTime != null)
					{
						return (((DateTimeSearchField)f).Filter(dataFile.Node.AccessTime.Value));
					}

					if (f.Name == "BookmarkNote")
					{
						string bookmarkFormat = dataFile.IsBookmarked ? dataFile.Bookmark.Format : string.Empty;

						return (((TextSearchField)f).Filter(bookmarkFormat));
					}

					// Without a match, this returns false. With a match, control falls through to
					// the later checks and ends at true.
					if (f.Name == "RelatedEventType")
					{
						if (dataFile.Node.SourceModels == null || dataFile.Node.SourceModels.Count == 0)
						{
							return false;
						}

						RelatedEventTypeSearchField selectedValue = f as RelatedEventTypeSearchField;

						if (selectedValue == null)
						{
							return false;
						}

						bool hasAtachmentIsWanted = false;
						foreach (SourceEvent se in dataFile.Node.SourceModels)
						{
							InstantMessage msg = se.Owner as InstantMessage;
							hasAtachmentIsWanted = selectedValue.Filter(new RelatedEventType(se.Owner.GetType(), 0, msg != null ? msg.SourceApplication.Value : null));

							if (hasAtachmentIsWanted)
							{
								break;
							}
						}

						if (!hasAtachmentIsWanted)
						{
							return false;
						}
					}

					if (f.Name == "EventDirection")
					{
						if (dataFile.Node.SourceModels == null || dataFile.Node.SourceModels.Count == 0)
						{
							return false;
						}

						IEnumerable<EventDirection> directions = dataFile.Node.SourceModels.Select(s => s.Direction);
						EventDirectionSearchField selectedValue = f as EventDirectionSearchField;

						if (selectedValue == null)
						{
							return false;
						}

						return directions.Any(x => selectedValue.Filter(x));
					}

					// Names not handled above, including Note, MalwareInformation and MalwareType,
					// pass here and are applied after All.
					return true;
				});

				if (!check)
				{
					return false;
				}

				{
					// The field checks specific to manual evidence and infected items are combined
					// into the result with &=. A filled field therefore only narrows the result,
					// and only for the matching item kind.
					var manualDataFileItem = dataFile as ManualEvidence.ManualEvidenceDataFileItem;
					if (manualDataFileItem != null)
					{
						SearchField noteField = addtionalSearchFields.FirstOrDefault(f => f.Name == "Note");
						if (noteField != null)
						{
							check &= (((TextSearchField)noteField).Filter(manualDataFileItem.ManualEvidence.Note));
						}
					}
					else
					{
						var infectedDataFileItem = dataFile as InfectedDataFileItem;
						if (infectedDataFileItem != null)
						{
							{
								SearchField nameField = addtionalSearchFields.FirstOrDefault(f => f.Name == "MalwareInformation");
								if (nameField != null)
								{
									check &= (((TextSearchField)nameField).Filter(infectedDataFileItem.InfectedNode.MalwareInformation.Information));
								}
							}
							{
								SearchField nameField = addtionalSearchFields.FirstOrDefault(f => f.Name == "MalwareType");
								if (nameField != null)
								{
									check &= (((TextSearchField)nameField).Filter(infectedDataFileItem.MalwareTypeString));
								}
							}
						}
					}
				}

				return check;
			}
			return false;
		}

		/// <summary>
		/// Runs lazily when enumerated. The Cast throws for a non-DataFileItem entry, while null
		/// entries and nodes without source events are skipped. Events are grouped by owner type,
		/// and instant messages are further split by source application. For example, three events
		/// owned by type X plus instant messages from app A (two) and app B (one) yield (X, 3,
		/// null), (InstantMessage, 2, A) and (InstantMessage, 1, B).
		/// </summary>
		protected override IEnumerable<RelatedEventType> GetAvailableRelatedEventTypes()
		{
			List<SourceEvent> spList = new List<SourceEvent>();
			foreach (DataFileItem item in _tableData.Data.Cast<DataFileItem>())
			{
				if (item == null ||
					item.Node == null ||
					item.Node.SourceModels == null ||
					item.Node.SourceModels.Count == 0)
				{
					continue;
				}

				spList.AddRange(item.Node.SourceModels);
			}

			if (spList.Count == 0)
			{
				yield break;
			}

			var eventGroups = spList.GroupBy(a => a.Owner.GetType());

			foreach (var typeGroup in eventGroups)
			{
				if (typeGroup.Key == typeof(InstantMessage))
				{
					foreach (var e in typeGroup.GroupBy(s => ((InstantMessage)s.Owner).SourceApplication.Value))
					{
						yield return new RelatedEventType(typeGroup.Key, e.Count(), e.Key);
					}
				}
				else
				{
					yield return new RelatedEventType(typeGroup.Key, typeGroup.Count(), null);
				}
			}
		}

		/// <summary>
		/// Builds search labels of the form "label (count)" from the item's SourceEvents. Other
		/// filters read Node.SourceModels instead. The label is looked up in resources as "Model_"
		/// plus the owner type name. Instant messages yield one label per distinct source
		/// application; for example, two messages from app A give "A (2)". An empty application
		/// name falls back to the type label.
		/// </summary>
		private IEnumerable<string> GetDataFileSourceModelNames(DataFileItem item)
		{
			if (item.SourceEvents.Count == 0)
			{
				yield break;
			}

			var eventsByOwnerType = item.SourceEvents.Select(m => m.Model).GroupBy(m => m.Data.GetType());

			foreach (var ownerGrp in eventsByOwnerType)
			{
				string ownerTypeString = ResourceService.GetString(string.Format("Model_{0}", ownerGrp.Key.Name));

				if (ownerGrp.Key == typeof(InstantMessage))
				{
					foreach (var sourceAppGrp in ownerGrp.Select(m => ((InstantMessage)m.Data).SourceApplication.Value).Distinct())
					{
						string sourceApp = sourceAppGrp;
						string itemText = string.Format("{0} ({1})",
							string.IsNullOrEmpty(sourceApp) ? ownerTypeString : sourceApp,
							ownerGrp.Count(m => ((InstantMessage)m.Data).SourceApplication.Value == sourceApp));

						yield return itemText;
					}
				}
				else
				{
					yield return string.Format("{0} ({1})", ownerTypeString, ownerGrp.Count());
				}
			}
		}

		/// <summary>
		/// Declares the search-field type for each advanced-search name. These must match the casts
		/// made in FilterItem. Any other name returns null.
		/// </summary>
		protected override Type GetFieldType(string name)
		{
			switch (name)
			{
				case "RowCount":
				case "Name":
				case "Path":
				case "MetaData":
				case "BookmarkNote":
					return typeof(ImageTable.AdvancedSearch.TextSearchField);
				case "Created":
				case "Modified":
				case "Accessed":
					return typeof(ImageTable.AdvancedSearch.DateTimeSearchField);
				case "Size":
				case "CountSourceModels":
					return typeof(ImageTable.AdvancedSearch.SizeSearchField);
				case "RelatedEventType":
					return typeof(ImageTable.AdvancedSearch.RelatedEventTypeSearchField);
				case "EventDirection":
					return typeof(ImageTable.AdvancedSearch.EventDirectionSearchField);
				default:
					break;
			}
			return null;
		}

		/// <summary>
		/// These report-exclusion overrides delegate to DataFileItemsProvider and require that the
		/// provider is an ExcludeItemsProvider of DataFileItem.
		/// </summary>
		protected override int GetExcludedCount()
		{
			return DataFileItemsProvider.GetExcludedCount();
		}

		protected override void SelectAllForReport()
		{
			DataFileItemsProvider.SelectAllForReport();
		}

		protected override void ExcludeAllFromReport()
		{
			DataFileItemsProvider.ExcludeAllFromReport();
		}

		/// <summary>
		/// Replaces any stored sort for this project and first tag with a single sort on the
		/// clicked Node field.
		/// </summary>
		protected override void UpdateSortManager(GridSortEventArgs args)
		{
			SortManager.RemoveSortDescription(_tableData.ProjectGuid, _tableData.Tags.FirstOrDefault());

			SortManager.AddSortDescription(_tableData.ProjectGuid, typeof(Node), args.FieldName, args.Direction.ToString(), null, _tableData.Tags.FirstOrDefault());
		}

		/// <summary>
		/// Inside DeferRefresh, the column and direction are applied while the view re-sorts once,
		/// when the block ends. The provider's indexes are rebuilt only after that sort, and base
		/// logic runs last.
		/// </summary>
		protected override void SetFirstTimeSort()
		{
			using (VirtualDataView.DeferRefresh())
			{
				CurrentCustomSort.Column = "Name";
				CurrentCustomSort.Direction = ListSortDirection.Ascending;
				VirtualDataView.SortDescriptions.Add(new SortDescription(CurrentCustomSort.Column, CurrentCustomSort.Direction));
			}

			DataFileItemProvider.SetIndexes();

			base.SetFirstTimeSort();
		}

		/// <summary>
		/// The tag is the first entry in Tags. When Tags is null, the category's property name is
		/// used, or null when there is no category. A null field name is passed, so the manager's
		/// selection is not narrowed to one field.
		/// </summary>
		protected override List<SortTableViewDescription> GetSortFromManager()
		{
			//the 'Data' is Nodes as all the ItemProvider sorts are after Nodes
			Type type = typeof(Node);
			string fieldName = null;
			string tag = _tableData.Tags != null ? _tableData.Tags.FirstOrDefault() : _tableData.Category == null ? null : _tableData.Category.PropertyName;

			return SortManager.GetSortDescriptions(ProjectService.ActiveProject.Guid, type, fieldName, tag);
		}

		/// <summary>
		/// The direct cast throws InvalidCastException for other item types. The result is whatever
		/// BookmarkExclusionManager.IsExcluded reports for the item's Node.
		/// </summary>
		protected override bool IsItemBookMarked(object item)
		{
			DataFileItem fi = (DataFileItem)item;
			return BookmarkExclusionManager.IsExcluded(fi.Node);
		}

		/// <summary>
		/// Mirrors the grid's selection onto the item's own IsSelected after the base logic has
		/// run.
		/// </summary>
		protected override void OnSelectItem(object item, bool select)
		{
			base.OnSelectItem(item, select);
			DataFileItem dataFileItem = item as DataFileItem;

			if (dataFileItem != null)
				dataFileItem.IsSelected = select;
		}
		#endregion
	}
}
