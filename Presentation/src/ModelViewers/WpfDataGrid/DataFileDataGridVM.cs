/*
 * A view model for a virtualized WPF grid of data file items. GetItemsProvider builds a
 * DataFileDataProvider over the table's data, and items load as they enter a page and unload as
 * they leave it. FilterItem applies several checks in turn: base filtering, selected state,
 * deleted-only, image size, image format, and then free-text or advanced-field search. Each filter
 * property setter calls RefreshFilter so the view is evaluated again. Context menu commands and
 * playback act on SelectedItem, Initialize uses the table's tags and carved items to decide which
 * buttons and image filters to show, and sort choices are stored per project and tag through
 * SortManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Zalvetor.Common.UI.WPF;
using Common.Resources;
using Common.Utils.WPF;
using Data.Core;
using Data.Extensions;
using Data.Files;
using Data.ProjectFile;
using Data.Models;
using Data.Utils;
using Infrastructure;
using Infrastructure.AppParams;
using Interfaces.Services;
using Logic.Core;
using Logic.Services;
using Logic.Services.BitDefender;
using Logic.Services.FileSave;
using Logic.Services.Graphics;
using Logic.Services.Media;
using Logic.Services.PhysicalAndLogical;
using Logic.Services.Project;
using Logic.Services.Reports;
using Logic.ViewModels;
using Presentation.Controls.MultipleImageViewer;
using Presentation.Services.ProjectTree;
using Services.Logger;
using Services.MessageBox;
using Services.Messages;
using Services.Trace;
using WPFComponents.DataVirtualization;
using WPFComponents.ImageTable;
using WPFComponents.ImageTable.AdvancedSearch;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;
using WPFComponents.ViewModels;
using WPFComponents.WPFGrid;
using ApplicationTheme = Data.Enums.ApplicationTheme;
using FileMetaData = Logic.Services.PhysicalAndLogical.FileMetaData;

namespace Presentation.ModelViewers.WpfDataGrid
{
    public class DataFileDataGridVM : WpfDataGridVM
    {
		#region Private Properties

		/// <summary>
		/// The chosen size threshold. FilterItem reads it only while ShowImageFilterSize is on.
		/// </summary>
		private FilterImageSize _filterImageSize;
		private bool _showExternalPlayButton;
        private bool _showImagePng;
        private bool _showImageBmp;
        private bool _showImageGif;
        private bool _showImageJpeg;
        /// <summary>
        /// The master switch for format filtering. The four ShowImage* flags take effect only while
        /// this and ShowImageFilterFormat are both true.
        /// </summary>
        private bool _filterImages;
        /// <summary>
        /// Resolved when the object is created. GoToFile uses it to select a node in the project
        /// tree.
        /// </summary>
        private readonly ProjectTreeService _projectTreeService = ServiceManager.Get<ProjectTreeService>();
        /// <summary>
        /// These three commands are created in InitializeCommands and attached to context menu
        /// entries in GridContextMenuIsOpening.
        /// </summary>
        private ICommand _gotoFileCommand;
        private ICommand _copyFilePathCommand;
        private ICommand _openWithDefaultProgramCommand;
        private readonly IMediaService _mediaService;

		#endregion
		#region Constructor

		public DataFileDataGridVM()
		: base()
		    {
                // WrapItem needs the media service to turn added nodes into grid items.
                this._mediaService = ServiceManager.Get<IMediaService>();
            }
		#endregion
		#region Public Properties
		
		/// <summary>
		/// Indicates whether to show the 'Play External' button
		/// </summary>
		public bool ShowExternalPlayButton
		{
			get { return _showExternalPlayButton; }
			set
			{
				// Returning early on an unchanged value avoids a redundant change notification.
				if ( _showExternalPlayButton == value )
				{ return; }
				_showExternalPlayButton = value;
				OnPropertyChanged("ShowExternalPlayButton");
			}			
		}

		public FilterImageSize FilterImageSize
		{
			get { return _filterImageSize; }
			set
			{
				// An unchanged value returns here, so nothing is logged and the filter is not
				// refreshed.
				if ( _filterImageSize == value )
				{ return; }
				_filterImageSize = value;
				OnPropertyChanged("FilterImageSize");
				ServiceLog.Info("User change image size filter to {0}", _filterImageSize);
				// Re-applies filtering so the new size threshold takes effect at once.
				RefreshFilter();
			}
		}

        public bool FilterImages
        {
            get { return _filterImages; }
            set
            {
                // There is no equality guard here, so setting the same value still notifies and
                // refreshes the filter.
                _filterImages = value;
                OnPropertyChanged("FilterImages");
                RefreshFilter();
            }
        }

        public bool ShowImageJpeg
        {
            get { return _showImageJpeg; }
            set
            {
                // This flag has an effect only while FilterImages and ShowImageFilterFormat are
                // both true. Turning it on widens the set of formats that are kept.
                _showImageJpeg = value;
                OnPropertyChanged("ShowImageJpeg");
                ServiceLog.Info("User {0} JPEG file filter", value ? "Added" : "Removed");
                RefreshFilter();
            }
        }

        public bool ShowImageGif
        {
            get { return _showImageGif; }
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
            get { return _showImageBmp; }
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
            get { return _showImagePng; }
            set
            {
                _showImagePng = value;
                OnPropertyChanged("ShowImagePng");
                ServiceLog.Info("User {0} PNG file filter", value ? "Added" : "Removed");
                RefreshFilter();
            }
        }

        /// <summary>
        /// Created in InitializeCommands. It receives the selected items list, but execution acts
        /// on SelectedItem.
        /// </summary>
        public ICommand PlayCommand { get; protected set; }

        protected ExcludeItemsProvider<DataFileItem> DataFileItemsProvider
	    {
	        // The "as" cast yields null if ItemsProvider is not of this type.
	        get { return this.ItemsProvider as ExcludeItemsProvider<DataFileItem>; }
	    }

        /// <summary>
        /// Reads the same ItemsProvider as DataFileItemsProvider, viewed as the concrete provider
        /// that GetItemsProvider creates.
        /// </summary>
        protected DataFileDataProvider DataFileItemProvider
	    {
	        get { return this.ItemsProvider as DataFileDataProvider; }
	    }

		#endregion

        #region Protected Methods

        protected override void GridContextMenuIsOpening(MenuEventArgs args)
        {
            // The base menu items come first, and the file entries are added after them.
            base.GridContextMenuIsOpening(args);

            // "Go to file" appears only for lists that are not infected-file lists, and only when
            // the license service allows the "GoToFileTreeContextMenu" feature.
            if (_tableData.DataType != typeof(InfectedDataFileItem) && ServiceManager.Get<ILicenseService>().IsFeatureAllowed("GoToFileTreeContextMenu"))
            {
                args.MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("ClientProjectTreeProjectDataFileGoToFile"), _gotoFileCommand, null));
            }
            // The copy-path entry is added whatever the list type or license.
            args.MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeCopyPath"), _copyFilePathCommand, null));
            if (_tableData.DataType != typeof(InfectedDataFileItem))
            {
                var dataFileItem = this.SelectedItem as DataFileItem;
                // The open entry is offered only when the selected item has a node that carries
                // data.
                if (dataFileItem != null && dataFileItem.Node != null && dataFileItem.Node.Data != null)
                {
                    args.MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectDataFileOpen"), _openWithDefaultProgramCommand, null));
                }
            }
        }

        private void GoToFile()
        {
            var dataFileItem = this.SelectedItem as DataFileItem;
            if (dataFileItem != null)
            {
                // With no active project, the command does nothing.
                if (ProjectService.ActiveProject == null)
                {
                    return;
                }
                Guid activeProjectGuid = ProjectService.ActiveProject.Guid;
                // Selects the item's node under the DataFiles category of the active project's
                // tree.
                _projectTreeService.SelectNode(activeProjectGuid, TreeNodeCategories.DataFiles, dataFileItem.Node);
            }
        }

        private void CopyFilePath()
        {
                // Any exception, including one from clipboard access, is swallowed, so this
                // command never shows an error.
                try
                {
                    var dataFileItem = this.SelectedItem as DataFileItem;
                    if (dataFileItem != null && dataFileItem.Node != null)
                    {
                        Clipboard.SetText(dataFileItem.Node.AbsolutePath);
                    }
                }
                catch (Exception)
                {}
        }

        bool CanOpenWithDefaultProgram()
        {
            var dataFileItem = this.SelectedItem as DataFileItem;
            // The command is disabled while FileSaveService reports work in progress on the node
            // data's Unique key. It is also disabled when the selection has no node or no data.
            return dataFileItem != null && dataFileItem.Node != null && dataFileItem.Node.Data != null && !FileSaveService.IsWorking(dataFileItem.Node.Data.Unique);
        }

        /// <summary>
        /// Rejects empty files with a message. Otherwise it extracts the file to a temporary file
        /// and launches it through the shell on a background task, so the calling thread does not
        /// wait for the extraction.
        /// </summary>
        private void OpenWithDefaultProgram() 
        {
            var dataFileItem = this.SelectedItem as DataFileItem;
            if (dataFileItem != null)
            {
                bool messageWasDisplayed = false;
                try
                {
                    Node node = dataFileItem.Node;

                    // A zero-size node shows a message, and nothing is extracted or launched.
                    if (node.Size == 0)
                    {
                        MessageService.Show("The file which you request to run does not contain any data in it");
                        return;
                    }

                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            // Writes the node's data to a temporary file tagged "ExternalOpen" and
                            // returns its path. UseShellExecute opens that path with the program
                            // associated with it, and ErrorDialog shows the system error dialog if
                            // the launch fails.
                            string fileName = FileSaveService.EnsureDataInTempFile(node, "ExternalOpen");
                            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fileName) { ErrorDialog = true, UseShellExecute = true });
                        }
                        catch (Exception ex)
                        {
                            // Failures inside the task are logged, traced and shown to the user
                            // here, on the task's thread.
                            ServiceLog.Error(ex);
                            TraceService.Trace(TraceLevel.Error, "Error occured while trying to open file externally: {0}", ex.Message);
                            MessageService.Show(string.Format("Error occured while trying to open file externally: {0}", ex.Message), ResourceService.GetString("GlobalError"), MessageInput.Ok, MessageType.Error);
                            messageWasDisplayed = true;
                        }
                    });

                    // Returns right after the task is scheduled; the task finishes on its own.
                    return;
                }
                catch (Exception ex)
                {
                    // The outer catch handles exceptions raised before the task is started or
                    // while it is being scheduled.
                    if (!messageWasDisplayed)
                    {
                        TraceService.Trace(TraceLevel.Error, "Error occured while trying to open file externally: {0}", ex.Message);
                        ServiceLog.Error(ex);
                        MessageService.Show(string.Format("Error occured while trying to open file externally: {0}", ex.Message), ResourceService.GetString("GlobalError"), MessageInput.Ok, MessageType.Error);
                    }
                }
            }
        }

        public override void SetGridSelection(WPFSearchMatch searchMatch)
        {
            // Searches only the items currently in the virtual view's collection.
            IEnumerable<DataFileItem> items = VirtualDataView.Collection.Cast<DataFileItem>();
            // Matches by object identity: the item's Node must be the same instance as the search
            // match's Item, not an equal copy.
            DataFileItem selectedItem = items.FirstOrDefault(m => ReferenceEquals(m.Node, searchMatch.Item));
            if (selectedItem != null)
            {
                // Marks the match on the item, then replaces the whole selection with this single
                // item. If no item matches, the method does nothing.
                selectedItem.GetSelected(searchMatch);
                SelectedItems.Clear();
                SetCurrentItem(selectedItem, null);
                SelectedItems.Add(this.SelectedItem);
            }
        }

        protected override Func<object, object> GetAddCallBackFunc()
        {
            // The grid uses this callback to convert each raw object it adds.
            return WrapItem;
        }
        private object WrapItem(object item)
        {
            var node = item as Node;
            if (node != null)
            {
                // A Node becomes a data item through the media service. Any other object produces
                // null.
                return _mediaService.GetDataItem(node);
            }
            return null;
        }

        protected override void InitializeCommands()
        {
            base.InitializeCommands();
            _gotoFileCommand = new ActionCommand(GoToFile);
            _copyFilePathCommand = new ActionCommand(CopyFilePath);
            _openWithDefaultProgramCommand = new ActionCommand(OpenWithDefaultProgram, CanOpenWithDefaultProgram);
            PlayCommand = new ActionCommand<IList>(PlayCommand_Executed, PlayCommand_CanExecuted);
        }

        protected override ISelectableItemsProvider GetItemsProvider()
        {
            // The provider works over a list built from the table data at this moment, together
            // with the sort handler and FilterItem as its filter.
            var dataProvider = new DataFileDataProvider(_tableData.Data.Cast<object>().ToList(), SortHandler, FilterItem, null);
            // Page events keep item resources in step with paging: an item loads when its page is
            // added and unloads when it is removed.
            dataProvider.ItemAddedToPage += new Action<DataFileItem>(DataFileItemsProvider_ItemAddedToPage);
            dataProvider.ItemRemovedFromPage += new Action<DataFileItem>(DataProvider_ItemRemovedFromPage);
            return dataProvider;
        }

        private void DataProvider_ItemRemovedFromPage(DataFileItem item)
        {
            item.Unload();
        }

        private void DataFileItemsProvider_ItemAddedToPage(DataFileItem item)
        {
            item.Load();
            // After loading, the item is told about any current search highlights, so rows paged
            // in later also show their matches.
            if (HighlightedMatches != null && HighlightedMatches.Count() > 0)
            {
                item.SignHasMatches(HighlightedMatches);
            }
        }

        public override void Initialize(object param)
        {
            // Runs first because the checks below read _tableData.
            base.Initialize(param);
            ShowBookmarkButtons = true;
            // The external play button is shown for lists tagged Video or Audio.
            if (_tableData.Tags.Contains("Video") || _tableData.Tags.Contains("Audio"))
            {
                ShowExternalPlayButton = true;
            }

            // If any item's node is carved, bookmark buttons are hidden and neither image filter
            // is shown.
            if (!_tableData.Data.OfType<DataFileItem>().Any(df => df.Node.IsCarved))
            {
                // The size and format filters are offered only for lists tagged Image.
                if (_tableData.Tags.Contains("Image"))
                {
                    ShowImageFilterSize = true;

                    if (!_tableData.Data.OfType<DataFileItem>().Any(df => df.Node.IsCarved))
                    {
                        ShowImageFilterFormat = true;
                    }
                }

                // Infected-file lists never show bookmark buttons.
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

        private void PlayCommand_Executed(IList selectedItems)
        {
            bool messageWasDisplayed = false;
            DataFileItem dataFileItem;
            try
            {
                // Ignores the selectedItems argument and casts SelectedItem directly. A failing
                // cast lands in the outer catch.
                dataFileItem = (DataFileItem)this.SelectedItem;

                Node node = dataFileItem.Node;

                // As with opening, a zero-size node gets a message and is not launched.
                if (node.Size == 0)
                {
                    MessageService.Show("The file which you request to run does not contain any data in it");
                    return;
                }

                // Unlike OpenWithDefaultProgram, extraction and launch are wrapped in a
                // Logic.Core.Task that is requested to run on OperationThread.UI.
                new Logic.Core.Task(() =>
                {
                    try
                    {
                        string fileName = FileSaveService.EnsureDataInTempFile(node, "ExternalOpen");
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fileName) { ErrorDialog = true, UseShellExecute = true });
                    }
                    catch (Exception ex)
                    {
                        TraceService.Trace(TraceLevel.Error, "Error occured while trying to open file externally: {0}", ex.Message);
                        ServiceLog.Error(ex);
                        MessageService.Show(string.Format("Error occured while trying to open file externally: {0}", ex.Message), ResourceService.GetString("GlobalError"), MessageInput.Ok, MessageType.Error);
                        messageWasDisplayed = true;
                    }
                    return;
                }, OperationThread.UI).Start();
            }
            catch (Exception ex)
            {
                if (!messageWasDisplayed)
                {
                    TraceService.Trace(TraceLevel.Error, "Error occured while trying to open file externally: {0}", ex.Message);
                    ServiceLog.Error(ex);
                    MessageService.Show(string.Format("Error occured while trying to open file externally: {0}", ex.Message), ResourceService.GetString("GlobalError"), MessageInput.Ok, MessageType.Error);
                }
            }
        }

        private bool PlayCommand_CanExecuted(IList selectedItems)
        {
            // Only the first entry of the list is checked. A null or empty list disables the
            // command.
            if (selectedItems != null && selectedItems.Count > 0)
            {
                var dataFileItem = selectedItems[0] as DataFileItem;
                // The command is also disabled when the first entry is not a DataFileItem, when
                // its node has no data, or when FileSaveService reports that data as busy.
                return dataFileItem != null && dataFileItem.Node.Data != null && !FileSaveService.IsWorking(dataFileItem.Node.Data.Unique);
            }
            return false;
        }

        protected override bool FilterItem(object item)
        {
            // Each stage can only reject an item. An item is shown only if it passes every stage
            // below.
            if (!base.FilterItem(item))
            { return false; }

            var dataFile = item as DataFileItem;
            if (dataFile == null)
            { return false; }

            if (!FilterBySelectedState(item))
            { return false; }

            // When FilterDeleted is on, only nodes whose state is exactly Deleted are kept.
            if (FilterDeleted)
            {
                if (dataFile.Node.Deleted != DeletedState.Deleted)
                {
                    return false;
                }
            }

            // The size cutoffs are Small ≥ 30000, Medium ≥ 100000 and Large ≥ 500000 in Node.Size
            // units. For example, a node of Size 50000 passes Small but is dropped under Medium
            // and Large. Any other enum value sets no size limit.
            if (ShowImageFilterSize)
            {
                switch (this.FilterImageSize)
                {
                    case FilterImageSize.Small:
                        if (dataFile.Node.Size < 30000)
                        {
                            return false;
                        }
                        break;
                    case FilterImageSize.Medium:
                        if (dataFile.Node.Size < 100000)
                        {
                            return false;
                        }
                        break;
                    case FilterImageSize.Large:
                        if (dataFile.Node.Size < 500000)
                        {
                            return false;
                        }
                        break;
                }
            }

            // Within this block an item is kept only if its ImageFormat equals one of the enabled
            // formats. For example, with JPEG and PNG enabled a GIF is dropped. A null
            // ImageFormat, or no format enabled, drops every item.
            if (this.ShowImageFilterFormat && this.FilterImages)
            {
                    if (!(this.ShowImageJpeg && dataFile.ImageFormat != null 
                            && dataFile.ImageFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg)))
                    {
                        if (!(this.ShowImageGif && dataFile.ImageFormat != null
                                && dataFile.ImageFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif)))
                        {
                            if (!(this.ShowImageBmp && dataFile.ImageFormat != null
                                    && dataFile.ImageFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp)))
                            {
                                if (!(this.ShowImagePng && dataFile.ImageFormat != null
                                        && dataFile.ImageFormat.Equals(System.Drawing.Imaging.ImageFormat.Png)))
                                {
                                    return false;
                                }
                            }
                        }
                    }
            }
			
			// Free-text search runs when advanced search is off; otherwise the advanced fields are
			// used.
			if(!IsAdvancedSearch)
			{
            // An empty filter accepts every item that passed the earlier stages.
            if (string.IsNullOrEmpty(Filter))
            { return true; }

            // The filter is lower-cased before substring matching. A match on any one field
            // accepts the item, and no match falls through to the final return false.
            string searchFilter = Filter.ToLower();
            if (string.IsNullOrEmpty(searchFilter))
            { return true; }

            if (GetStringForSearch(dataFile.Name).Contains(searchFilter)
                 || GetStringForSearch(dataFile.Node.AbsolutePath).Contains(searchFilter)
                 || dataFile.Node.Size.ToString().Contains(searchFilter)
                 || dataFile.MetaData.FirstOrDefault(f => GetStringForSearch(f.Value).Contains(searchFilter)) != null
                 || GetStringForSearch(dataFile.Node.CreationTime).Contains(searchFilter)
                 || GetStringForSearch(dataFile.Node.ModifyTime).Contains(searchFilter)
                 || GetStringForSearch(dataFile.Node.AccessTime).Contains(searchFilter)
                 || GetStringForSearch(dataFile.BookmarkTooltipText).Contains(searchFilter))
            { return true; }
			}
			else
			{
			    // Only fields that have a value take part, and every one of them must accept the
			    // item. If no fields are set, All returns true and the item is kept.
			    var fields = AdditionalSearchFields.Where(sf => sf.HasValue);
				return fields.All(f => 
				                      {
				                          if(f.Name == "Name")
				                          {
				                              // Each cast relies on GetFieldType mapping this
				                              // field name to the matching search field type.
				                              return ((TextSearchField) f).Filter(dataFile.Name);
				                          }
				                          if(f.Name == "Path")
				                          {
				                             return ((TextSearchField) f).Filter(dataFile.Node.AbsolutePath);
				                          }
				                          if(f.Name == "Size")
				                          {
				                             return ((SizeSearchField) f).Filter(dataFile.Node.Size);
				                          }
                                          if(f.Name == "MetaData")
                                          {
                                              // MetaData passes when any one metadata value
                                              // matches.
                                              return dataFile.MetaData.Any(m => ((TextSearchField) f).Filter(m.Value));
                                          }
                                          // If the node has no creation time, this branch is
                                          // skipped and the field ends up at return true. A
                                          // missing date therefore never rejects an item. Modified
                                          // and Accessed behave the same way.
                                          if(f.Name == "Created" && dataFile.Node.CreationTime != null)
                                          {
                                              return ((DateTimeSearchField) f).Filter(dataFile.Node.CreationTime.Value);
                                          }
                                          if(f.Name == "Modified" && dataFile.Node.ModifyTime != null)
                                          {
                                              return ((DateTimeSearchField) f).Filter(dataFile.Node.ModifyTime.Value);
                                          }
                                          if(f.Name == "Accessed" && dataFile.Node.AccessTime != null)
                                          {
                                              return ((DateTimeSearchField) f).Filter(dataFile.Node.AccessTime.Value);
                                          }
                                          if(f.Name == "BookmarkNote")
                                          {
                                              return ((TextSearchField)f).Filter(dataFile.BookmarkTooltipText);
                                          }
				                          // Field names not listed above accept the item.
				                          return true;
				                      });
			}
            return false;
        }

	    /// <summary>
	    /// Maps each advanced-search field name to its search field type. These names must match
	    /// the ones FilterItem checks and casts. An unknown name returns null.
	    /// </summary>
	    protected override Type GetFieldType(string name)
	    {
	       switch (name)
	       {
            case "Name":
                case "Path":
                case "MetaData":
                case "BookmarkNote":
	               return typeof(TextSearchField);
	           case "Created":
                case "Modified":
                case "Accessed":
                    return typeof(DateTimeSearchField);
                case "Size":
                   return typeof(SizeSearchField);
	       }
	       return null;
	    }

        protected override void SelectAllForReport()
        {
            // Both report actions delegate to the items provider seen as an ExcludeItemsProvider.
            DataFileItemsProvider.SelectAllForReport();
        }

        protected override void ExcludeAllFromReport()
        {
            this.DataFileItemsProvider.ExcludeAllFromReport();
        }

        protected override void UpdateSortManager(GridSortEventArgs args)
        {
            // Removes the stored sort for this project and first tag before adding the new one, so
            // only the latest single column is kept. The stored entry is keyed to the Node type.
            SortManager.RemoveSortDescription(_tableData.ProjectGuid, _tableData.Tags.FirstOrDefault());
            SortManager.AddSortDescription(_tableData.ProjectGuid, typeof(Node), args.FieldName, args.Direction.ToString(), null, _tableData.Tags.FirstOrDefault());
        }

        protected override void SetFirstTimeSort()
        {
            // DeferRefresh holds back the view refresh until the using block ends, so the default
            // sort of Name ascending is applied in one pass.
            using (this.VirtualDataView.DeferRefresh())
            {
                this.CurrentCustomSort.Column = "Name";
                this.CurrentCustomSort.Direction = ListSortDirection.Ascending;
                this.VirtualDataView.SortDescriptions.Add(new SortDescription(this.CurrentCustomSort.Column, this.CurrentCustomSort.Direction));
            }
            // Runs after the deferred refresh has completed, once the view is sorted.
            this.DataFileItemProvider.SetIndexes();
            base.SetFirstTimeSort();
        }

        protected override List<SortTableViewDescription> GetSortFromManager()
        {
            Type dataType = typeof (Node);
            string category = null;
            // The tag is the first tag when Tags is set. When Tags is null it is the category's
            // PropertyName, and null if there is no category. The category argument is always
            // passed as null.
            string tag = _tableData.Tags == null ? _tableData.Category == null ? null : _tableData.Category.PropertyName : _tableData.Tags.FirstOrDefault();
            // Needs an active project; ProjectService.ActiveProject is dereferenced without a
            // check.
            return SortManager.GetSortDescriptions(ProjectService.ActiveProject.Guid, dataType, category, tag);
        }

        protected override bool IsItemBookMarked(object item)
        {
            // The direct cast requires a DataFileItem. The result is whatever
            // BookmarkExclusionManager.IsExcluded reports for the item's node.
            var file = (DataFileItem) item;
            return BookmarkExclusionManager.IsExcluded(file.Node);
        }

        protected override void OnSelectItem(object item, bool select)
        {
            // After the base handling, the selection state is copied onto the item itself, so its
            // IsSelected stays in step with the grid.
            base.OnSelectItem(item, select);
            var dataFileItem = item as DataFileItem;
            if(dataFileItem != null)
            {
                dataFileItem.IsSelected = select;
            }
        }

        #endregion
    }
}
