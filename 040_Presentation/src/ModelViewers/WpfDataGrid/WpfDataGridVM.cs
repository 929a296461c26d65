using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.UI.Controls.Layouts.CustomizableLayout;
using Common.Shortcuts;
using Data;
using Data.Core;
using Data.Files;
using Data.KeyManagers.Implementation;
using Data.KeyManagers.Interfaces;
using Data.Viewers;
using Data.Models;
using Data.Models.Calendar;
using Data.Models.TelephonyModels;
using Common.Resources;
using Logic.Services.Media;
using Logic.Services.Project;
using Logic.Services.Reports;
using Presentation.ControlsHelper;
using Presentation.DataDisplay.ConversationView;
using Presentation.DataDisplay.HTMLReports;
using Presentation.EntityBookmark;
using Presentation.ExportCommands;
using Presentation.ModelViewers.WpfDataGrid;
using Presentation.Workspace;
using Services;
using Services.Mail;
using Services.Messages;
using Utils;
using Utils.Collections;
using Utils.Events;
using Utils.Logging;
using Utils.Types;
using ViewModels;
using WPFComponents;
using WPFComponents.DataSorting;
using WPFComponents.EntityBookmarkWindow;
using WPFComponents.ImageTable;
using WPFComponents.ImageTable.AdvancedSearch;
using WPFComponents.ModelPresenter;
using WPFComponents.PluginApi;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;
using WPFComponents.ViewModels;
using WPFComponents.WPFGrid;
using WPFComponents.WPFHelpers;
using WPFComponents.WPFPrint;
using WPFComponents.WPFStatusBar;
using WPFComponents.ColumnManager;
using WPFComponents.WPFGrid.Filters;
using Services.Logger;
using WPFComponents.DataVirtualization;
using Zalvetor.Common.Layouts.Models;
using WPFComponents.Export;
using Utils.Types.Histogram;
using WPFComponents.DataVirtualization.ColumnStats;
using SortFields = Data.SortFields;
using RepeatDay = Data.Models.Calendar.RepeatDay;

namespace Presentation.ModelViewers.WpfDataGrid
{
    /// <summary>
    /// Base view model for a table of extracted records. Subclasses supply field types, bookmark
    /// state and sort persistence. Initialize must receive an ITableData before any command or
    /// filter runs, because most members read _tableData without a null check.
    /// </summary>
    public abstract class WpfDataGridVM : ItemsProviderViewModel
    {
        #region Fields
        protected ITableData _tableData;

        /// <summary>
        /// Captured once from the active project when the instance is constructed. It is not
        /// re-read when the project changes, and the handler attached to it is detached only in
        /// Dispose.
        /// </summary>
        private readonly ObservableList<EntityBookmark> _collection = ProjectService.ActiveProject.EntityBookmarks;

        private FilterSelectedStatuses _filterSelected;
        private bool _filterDeleted;
        private readonly ExclusionManager _exclusionManager;
        private readonly ExclusionManager _bookmarkExclusionManager;

        private bool _isAdvancedSearch;
        #endregion

        protected WpfDataGridVM()
        {
            // Subscribing in the constructor means this instance stays referenced by the project's
            // bookmark list until Dispose runs.
            _collection.CollectionChanged += EntityBookMarksCollectionChanged;
            // Two separate managers are used. The favorites manager records which entities are
            // bookmarked, while the exclusion manager records which records are unchecked. Both
            // are keyed by the underlying entity, not by the row wrapper.
            _bookmarkExclusionManager = ServiceManager.Get<ReportService>().EntityFavoritesManager;
            _exclusionManager = ServiceManager.Get<ReportService>().ExclusionManager;

            ShowExportToXml = true;
            SearchFieldsToAdd = new ObservableCollection<SearchField>();
            AdditionalSearchFields = new ObservableCollection<SearchField>();
            AdditionalSearchFields.CollectionChanged += AdditionalSearchFieldsCollectionChanged;
            ShowFilterDeleted = true;
            ShowBookmarkButtons = true;
        }

        /// <summary>
        /// Keeps RefreshFilter subscriptions in step with the field list. Only Add and Remove are
        /// handled. A Replace or Reset leaves old handlers attached and attaches none to new
        /// fields. The filter is refreshed for every action, including those two.
        /// </summary>
        private void AdditionalSearchFieldsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (SearchField field in e.OldItems)
                {
                    field.RefreshFilter -= SearchFieldRefreshFilter;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (SearchField field in e.NewItems)
                {
                    field.RefreshFilter += SearchFieldRefreshFilter;
                }
            }
            RefreshFilter();
        }

        /// <summary>
        /// Raised by an individual search field when its criteria change. The title is set back to
        /// the generic table caption so it no longer names a narrower view.
        /// </summary>
        private void SearchFieldRefreshFilter(object sender, EventArgs eventArgs)
        {
            RefreshFilter();
            Title = ResourceService.GetString("GlobalTableView");
        }
        #region ICommands

        public ICommand ResetGridLayoutCommand { get; protected set; }
        public ICommand GridItemDoubleClickCommand { get; protected set; }
        public ICommand GridKeyDownCommand { get; protected set; }
        public ICommand GridSortingCommand { get; protected set; }
        public ICommand GridFilterStatusChangedCommand { get; protected set; }
        public ICommand PrintCommand { get; protected set; }
        public ICommand PrintPreviewCommand { get; protected set; }
        public ICommand BookmarkCommand { get; protected set; }
        public ICommand EditBookmarkCommand { get; protected set; }
        public ICommand ExportToExcelCommand { get; protected set; }
        public ICommand ExportToHtmlCommand { get; protected set; }
        public ICommand ExportToPdfCommand { get; protected set; }
        public ICommand ExportToXmlCommand { get; protected set; }
        public ICommand ExportToDocCommand { get; protected set; }
        public ICommand ExportMailToFileCommand { get; protected set; }
        public ICommand ExportLocationToKmlCommand { get; protected set; }
        public ICommand ExportJourneyToKmlCommand { get; protected set; }
        public ICommand ContextMenuIsOpeningCommand { get; protected set; }

        #endregion

        public ObservableCollection<SearchField> SearchFieldsToAdd { get; private set; }

        public ObservableCollection<SearchField> AdditionalSearchFields { get; private set; }


        private bool _watchListsResultHighlight;
        public bool WatchListsResultHighlight
        {
            get { return _watchListsResultHighlight; }
            set
            {
                if (_watchListsResultHighlight != value)
                {
                    _watchListsResultHighlight = value;
                    OnPropertyChanged("WatchListsResultHighlight");
                }
            }
        }

        public string Title { get; set; }

        private ObservableCollection<HighlightedMatch> _highlightedMatches;
        public ObservableCollection<HighlightedMatch> HighlightedMatches
        {
            get { return _highlightedMatches; }
            set
            {
                if (_highlightedMatches != value)
                {
                    _highlightedMatches = value;
                    OnPropertyChanged("HighlightedMatches");
                }
            }
        }

        private bool _canGroupBy;
        public bool CanGroupBy
        {
            get { return _canGroupBy; }
            set
            {
                if (_canGroupBy != value)
                {
                    _canGroupBy = value;
                    OnPropertyChanged("CanGroupBy");
                }
            }
        }

        /// <summary>
        /// There is no equality guard, so setting the same value still re-runs the filter.
        /// </summary>
        public bool IsAdvancedSearch
        {
            get { return _isAdvancedSearch; }
            set
            {
                _isAdvancedSearch = value;
                RefreshFilter();
                OnPropertyChanged("IsAdvancedSearch");
            }
        }

        /// <summary>
        /// The backing field is assigned before notification and refresh, so the filter always sees
        /// the new value.
        /// </summary>
        public bool FilterDeleted
        {
            get { return _filterDeleted; }
            set
            {
                if (_filterDeleted != value)
                {
                    _filterDeleted = value;
                    OnPropertyChanged("FilterDeleted");
                    RefreshFilter();
                }
            }
        }

        /// <summary>
        /// The change is logged before the filter is refreshed, so the log records the user's
        /// choice even if refreshing fails.
        /// </summary>
        public FilterSelectedStatuses FilterSelectedStatus
        {
            get { return _filterSelected; }
            set
            {
                if (_filterSelected != value)
                {
                    _filterSelected = value;
                    OnPropertyChanged("FilterSelectedStatus");
                    ServiceLog.Info("User changed selection filter to {0}", _filterSelected);
                    RefreshFilter();
                }
            }
        }

        protected ExclusionManager ExclusionManager
        {
            get
            {
                return _exclusionManager;
            }
        }

        protected ExclusionManager BookmarkExclusionManager
        {
            get
            {
                return _bookmarkExclusionManager;
            }
        }

        public IList<ColumnDescriptor> ColumnDescriptors
        {
            get
            {
                return (_tableData != null) ? _tableData.Columns : null;
            }
        }

        public TableLayout GridDefaultLayout
        {
            get
            {
                if (_tableData != null && _tableData.Layout != null)
                {
                    return _tableData.Layout.Default;
                }

                return null;
            }        
        }



        protected abstract Type GetFieldType(string name);

        /// <summary>
        /// This throws if read before Initialize has set _tableData.
        /// </summary>
        protected Guid ProjectGuid
        {
            get
            {
                return _tableData.ProjectGuid;
            }
        }

        private bool _showFilterDeleted;
        public bool ShowFilterDeleted
        {
            get
            {
                return _showFilterDeleted;
            }
            set
            {
                _showFilterDeleted = value;
                OnPropertyChanged("ShowFilterDeleted");
            }
        }

        private bool _showImageFilterSize;

        public bool ShowImageFilterSize
        {
            get
            {
                return _showImageFilterSize;
            }
            set
            {
                _showImageFilterSize = value;
                OnPropertyChanged("ShowImageFilterSize");
            }
        }

        private bool _showImageFilterFormat;

        public bool ShowImageFilterFormat
        {
            get
            {
                return _showImageFilterFormat;
            }
            set
            {
                _showImageFilterFormat = value;
                OnPropertyChanged("ShowImageFilterFormat");
            }
        }

        private bool _showBookmarkButtons;

        public bool ShowBookmarkButtons
        {
            get
            {
                return _showBookmarkButtons;
            }
            set
            {
                if (_showBookmarkButtons != value)
                {
                    _showBookmarkButtons = value;
                    OnPropertyChanged("ShowBookmarkButtons");
                }
            }
        }

        private bool _showRightPaneButton;
        public bool ShowRightPaneButton
        {
            get
            {
                return _showRightPaneButton;
            }
            set
            {
                if (_showRightPaneButton != value)
                {
                    _showRightPaneButton = value;
                    OnPropertyChanged("ShowRightPaneButton");
                }
            }
        }

        private bool _showTopPaneButton;
        public bool ShowTopPaneButton
        {
            get { return _showTopPaneButton; }
            set 
            {
                if (_showTopPaneButton != value)
                {
                    _showTopPaneButton = value;
                    OnPropertyChanged("ShowTopPaneButton");
                }
            }
        }

        /// <summary>
        /// Optional extra predicate ANDed into FilterItem. Null means no restriction.
        /// </summary>
        public Func<object, bool> ExternalFilter;

        private string _selectedColumn;
        public string SelectedColumn
        {
            get { return _selectedColumn; }
            set
            {
                if (_selectedColumn != value)
                {
                    _selectedColumn = value;
                    OnPropertyChanged("SelectedColumn");
                    OnSelectedColumnChanged();
                }
            }
        }

        public virtual void OnSelectedColumnChanged()
        { }

        /// <summary>
        /// SelectedColumn is left unchanged when fieldName is null or empty, so only the row moves.
        /// </summary>
        public void SetCurrentItem(object item, string fieldName = null)
        {
            SelectedItem = item;
            if (!string.IsNullOrEmpty(fieldName))
            {
                SelectedColumn = fieldName;
            }
        }

        protected ICustomSort CurrentCustomSort { get; set; }

        #region Implementation of IPABaseViewModel

        private bool _showExportToXml;

        public bool ShowExportToXml
        {
            get { return _showExportToXml; }
            set
            {
                _showExportToXml = value;
                OnPropertyChanged("ShowExportToXml");
            }
        }

        private bool _showExportMailButton;
        public bool ShowExportMailButton
        {
            get { return _showExportMailButton; }
            set
            {

                _showExportMailButton = value;
                OnPropertyChanged("ShowExportMailButton");

            }
        }

        private bool _showExportLocationsButton;
        public bool ShowExportLocationsButton
        {
            get { return _showExportLocationsButton; }
            set
            {
                _showExportLocationsButton = value;
                OnPropertyChanged("ShowExportLocationsButton");
            }
        }

        private bool _showExportJourneysButton;
        public bool ShowExportJourneysButton
        {
            get { return _showExportJourneysButton; }
            set
            {
                _showExportJourneysButton = value;
                OnPropertyChanged("ShowExportJourneysButton");
            }
        }
        #endregion

        #region Init Commands
        /// <summary>
        /// The export commands are created here without a project. Initialize assigns one later by
        /// casting each to its concrete type, so replacing any of these with a different command
        /// type breaks that cast.
        /// </summary>
        protected override void InitializeCommands()
        {
            base.InitializeCommands();

            GridItemDoubleClickCommand = new ActionCommand<ItemEventArgs>(GridItemDoubleClickCommand_Executed);
            GridKeyDownCommand = new ActionCommand<KeyEventArgs>(GridKeyDownCommand_Executed);
            GridSortingCommand = new ActionCommand<GridSortEventArgs>(GridSortingCommand_Executed);
            GridFilterStatusChangedCommand = new ActionCommand<FilterStatusEventArgs>(GridFilterStatusChangedCommand_Executed);
            BookmarkCommand = new ActionCommand(BookmarkCommand_Executed);
            EditBookmarkCommand = new ActionCommand<BookmarkCommandEventArgs>(EditBookmarkCommand_Executed);
            ExportToExcelCommand = new CreateTypedExcelReportCommand();
            ExportToHtmlCommand = new CreateTypedHtmlReportCommand();
            ExportToPdfCommand = new CreateTypedPdfReportCommand();
            ExportToXmlCommand = new CreateTypedXmlReportCommand();
            ExportToDocCommand = new CreateTypedDocReportCommand();
            ResetGridLayoutCommand = new ActionCommand(ResetGridLayoutCommand_Executed);
            ExportMailToFileCommand = new ExportEmailsToFilesCommand();
            ExportLocationToKmlCommand = new ExportLocationsToKmlCommand();
            ExportJourneyToKmlCommand = new ExportJourneysToKmlCommand();
            ContextMenuIsOpeningCommand = new ActionCommand<MenuEventArgs>(GridContextMenuIsOpening);
        }

        protected virtual void GridContextMenuIsOpening(MenuEventArgs args) { }
        protected virtual void GridItemDoubleClickCommand_Executed(ItemEventArgs args)
        {
            if (_tableData.DblClickAction != null)
            {
                _tableData.DblClickAction(args.Item);
            }
        }
        /// <summary>
        /// Return opens every selected row. Space toggles inclusion for every selected row, or for
        /// the current row when nothing is multi-selected. B is handed to HandleCtrlB, which acts
        /// only if Ctrl is held.
        /// </summary>
        protected virtual void GridKeyDownCommand_Executed(KeyEventArgs args)
        {
            switch (args.Key)
            {
                case Key.Return:
                    if (_tableData.DblClickAction != null)
                    {
                        foreach (object item in SelectedItems)
                        {
                            _tableData.DblClickAction(item);
                        }
                    }
                    break;

                case Key.Space:
                    if (SelectedItems.Count > 0)
                    {
                        foreach (object item in SelectedItems)
                        {
                            _exclusionManager.ToggleExcluded(item);
                        }
                    }
                    else
                    {
                        // SelectedItem may be null here. What happens then depends on
                        // ExclusionManager.ToggleExcluded.
                        _exclusionManager.ToggleExcluded(SelectedItem);
                    }

                    break;

                case Key.B:
                    HandleCtrlB(args);
                    break;
            }
        }
        /// <summary>
        /// Sorting is ignored when there is no field name. That guard prevents an empty
        /// SortDescription.
        /// </summary>
        protected virtual void GridSortingCommand_Executed(GridSortEventArgs args)
        {
            if (!string.IsNullOrEmpty(args.FieldName))
            {
                // The sort manager is updated before the view is re-sorted, so a persisted order
                // matches what is shown.
                UpdateSortManager(args);

                Sort(args);
            }
        }
        /// <summary>
        /// The backing fields are written directly. This avoids raising two property changes and
        /// two refreshes, and refreshes once. As a result, bound controls do not receive a change
        /// notification from this path.
        /// </summary>
        protected virtual void GridFilterStatusChangedCommand_Executed(FilterStatusEventArgs args)
        {
            _filterSelected = args.SelectedStatus;
            _filterDeleted = args.Deleted;
            RefreshFilter();
        }
        protected virtual void PrintCommand_Executed(FrameworkElement element)
        {
            PrintingHelper.Print(element);
        }
        protected virtual void PrintPreviewCommand_Executed(FrameworkElement element)
        {
            PrintingEngine.PrintPreview(element);
        }

        protected virtual bool IsItemBookMarked(object item)
        {
            return false;
        }

        /// <summary>
        /// Toggles the bookmark on the current row. Rows that are already bookmarked take the
        /// unbookmark path, which asks for confirmation.
        /// </summary>
        protected virtual void BookmarkCommand_Executed()
        {
            var item = SelectedItem;

            if (item == null)
                return;

            bool isBookmarked = IsItemBookMarked(item);

            BookmarkCommandStatus status = isBookmarked ? BookmarkCommandStatus.Unbookmark : BookmarkCommandStatus.Bookmark;
            HandleBookMark(status);
        }

        protected virtual void EditBookmarkCommand_Executed(object param)
        {
            HandleBookMark(BookmarkCommandStatus.Edit);
        }

        protected virtual void ResetGridLayoutCommand_Executed()
        { }

        #endregion

        protected virtual void GridOnSelcetionChanged()
        {

        }

        /// <summary>
        /// The custom sort is created once, from the table's data type. A subclass that sets it
        /// earlier keeps its own.
        /// </summary>
        protected virtual void SetCustomSort()
        {
            if (CurrentCustomSort == null)
            {
                CurrentCustomSort = CustomSortFactory.GetCustomSortByType(_tableData.DataType);
            }
        }

        protected virtual List<SortTableViewDescription> GetSortFromManager()
        {
            return null;
        }

        /// <summary>
        /// Applies only the first saved sort entry. Any text other than "ascending" in any case is
        /// treated as descending.
        /// </summary>
        protected virtual void SetFirstTimeSort()
        {
            if (CurrentCustomSort == null)
                return;

            var sortFromManager = GetSortFromManager();
            if (sortFromManager == null || sortFromManager.Count == 0)
                return;

            var sortDesc = sortFromManager[0];
            var direction = sortDesc.SortOrder.ToLower() == "ascending" ? ListSortDirection.Ascending : ListSortDirection.Descending;

            // Deferring the refresh means the view re-sorts once, after both the comparer and the
            // description are set.
            using (VirtualDataView.DeferRefresh())
            {
                CurrentCustomSort.Column = sortDesc.PropertyName;
                CurrentCustomSort.Direction = direction;
                VirtualDataView.SortDescriptions.Add(new SortDescription(sortDesc.PropertyName, direction));
            }
        }

        protected virtual void UpdateSortManager(GridSortEventArgs args)
        {
        }

        /// <summary>
        /// Copies bookmark and inclusion state from the managers onto each row, and builds the
        /// bookmark tooltip. This only runs for data types that implement IExcluded and are either
        /// ModelVM-derived or exactly DataFileItem.
        /// </summary>
        private void SetCheckedAndBookmarkedItemsProperties()
        {
            if (!typeof(IExcluded).IsAssignableFrom(_tableData.DataType))
            {
                return;
            }

            bool isModelVM = typeof(ModelVM).IsAssignableFrom(_tableData.DataType);
            bool isDataFileItem = _tableData.DataType == typeof(DataFileItem);

            if (!isModelVM && !isDataFileItem)
            {
                return;
            }

            // The first row of an unexpected type stops the whole loop with break. Any rows after
            // it keep their default flags.
            foreach (var item in _tableData.Data)
                if (isModelVM)
                {
                    var model = item as ModelVM;
                    if (model == null)
                    {
                        break;
                    }

                    model.IsBookmarked = _bookmarkExclusionManager.IsExcluded(model.Data);
                    // IsChecked is the inverse of excluded. A checked row is one that is included
                    // in reports.
                    model.IsChecked = !_exclusionManager.IsExcluded(model.Data);
                    if (model.IsBookmarked)
                    {
                        var project = model.Data.ModelCollection.DataStore.ProjectState;
                        if (project != null)
                        {
                            // This is a linear search over every project bookmark for each
                            // bookmarked row. For n rows and m bookmarks that costs up to n*m
                            // comparisons.
                            EntityBookmark entityBookmark =
                                project.EntityBookmarks.Where(b => ((IIdentifiable)b.Entity).Id == model.Id)
                                    .FirstOrDefault();
                            if (entityBookmark != null)
                            {
                                string tooltipText = string.Format("{0}: {1} \n{2}: {3} \n{4}: {5} ",
                                                                   ResourceService.GetString("GlobalName"),
                                                                   entityBookmark.Name,
                                                                   ResourceService.GetString("GlobalDescription"),
                                                                   entityBookmark.Description,
                                                                   ResourceService.GetString("GlobalCreated"),
                                                                   entityBookmark.CreationDate);
                                model.BookmarkTooltipText = tooltipText;
                            }
                        }
                    }
                }
                else
                {
                    var df = item as DataFileItem;
                    if (df == null)
                    {
                        break;
                    }

                    df.IsBookmarked = _bookmarkExclusionManager.IsExcluded(df.Node);
                    df.IsChecked = !_exclusionManager.IsExcluded(df.Node);
                    if (df.IsBookmarked)
                    {
                        var project = df.Node.FileSystem.DataStore.ProjectState;
                        if (project != null)
                        {
                            EntityBookmark entityBookmark =
                                project.EntityBookmarks.Where(b => ((IIdentifiable)b.Entity).Id == df.Node.Guid)
                                    .FirstOrDefault();
                            if (entityBookmark != null)
                            {
                                string tooltipText = string.Format("{0}: {1} \n{2}: {3} \n{4}: {5} ",
                                                                   ResourceService.GetString("GlobalName"),
                                                                   entityBookmark.Name,
                                                                   ResourceService.GetString("GlobalDescription"),
                                                                   entityBookmark.Description,
                                                                   ResourceService.GetString("GlobalCreated"),
                                                                   entityBookmark.CreationDate);
                                df.BookmarkTooltipText = tooltipText;
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// The provider takes a snapshot list of the data. Rows added to _tableData afterwards are
        /// not seen until a new provider is built.
        /// </summary>
        protected override ISelectableItemsProvider GetItemsProvider()
        {
            return new SelectableItemsProvider<object>(_tableData.Data.Cast<object>().ToList(), SortHandler, FilterItem, null);
        }

        public override void Initialize(object param)
        {
            // _tableData must be set before base.Initialize, which is expected to call
            // GetItemsProvider and therefore read _tableData.Data.
            _tableData = param as ITableData;
            base.Initialize(param);

            // Order matters. Row flags are set before sorting, and the comparer must exist before
            // SetFirstTimeSort, which returns early when it is null.
            SetCheckedAndBookmarkedItemsProperties();
            SetCustomSort();
            SetFirstTimeSort();

            // If no project matches the table's Guid, the export commands receive a null project.
            ProjectState project = Logic.Services.Project.ProjectService.Projects.FirstOrDefault(p => p.Guid == _tableData.ProjectGuid);

            ((CreateTypedReportCommand)ExportToExcelCommand).Project = project;
            ((CreateTypedReportCommand)ExportToHtmlCommand).Project = project;
            ((CreateTypedReportCommand)ExportToPdfCommand).Project = project;
            ((CreateTypedReportCommand)ExportToXmlCommand).Project = project;
            ((CreateTypedReportCommand)ExportToDocCommand).Project = project;

            ((ExportEmailsToFilesCommand)ExportMailToFileCommand).Project = project;
            ((ExportLocationsToKmlCommand)ExportLocationToKmlCommand).Project = project;
            ((ExportJourneysToKmlCommand)ExportJourneyToKmlCommand).Project = project;
            // Index 0 is read without a count check. Search fields are built only when a first row
            // exists and is non-null.
            SelectedItem = VirtualDataView.Collection[0];
            if (SelectedItem != null)
            {
                SelectedItems.Add(SelectedItem);
                InitializeSearchFields();
            }
        }

        /// <summary>
        /// Appends one search field per filterable column. Field ids continue from the current
        /// count, so with 2 existing fields the first new one gets id 3.
        /// </summary>
        protected virtual void InitializeSearchFields()
        {
            var columns = _tableData.Columns.Where(c => c.IsFilterable);

            int i = SearchFieldsToAdd.Count;
            foreach (ColumnDescriptor column in columns)
            {
                i++;
                Type fieldType = GetFieldType(column.Name);
                // Column titles are treated as resource keys. The raw title is used when no
                // localized string is found.
                string columnName = ResourceService.GetString(column.Title);
                string text = columnName ?? column.Title;

                SearchField sf;
                // Type checks run in order and the first match wins. Any type not listed falls
                // back to a text field.
                if (fieldType == typeof(DateTimeSearchField) || fieldType == typeof(TimeStamp))
                {
                    sf = new DateTimeSearchField(i, column.Name, text);
                }
                else if (fieldType == typeof(AttachmentsSearchField) || fieldType == typeof(Attachment))
                {
                    sf = new AttachmentsSearchField(i, column.Name, text);
                }
                else if (fieldType == typeof(BooleanSearchField) || fieldType == typeof(bool))
                {
                    sf = new BooleanSearchField(i, column.Name, text);
                }
                else if (fieldType == typeof(SizeSearchField))
                {
                    sf = new SizeSearchField(i, column.Name, text);
                }
                else if (fieldType == typeof(CallType))
                {
                    sf = new CallTypeSearchField(i, column.Name, text);
                }
                else if (fieldType == typeof(MailPriority))
                {
                    sf = new MailPrioritySearchField(i, column.Name, text);
                }
                else if (fieldType == typeof(MessageStatus))
                {
                    sf = new MessageStatusSearchField(i, column.Name, text);
                }
                else if (fieldType == typeof(EventPriority))
                {
                    sf = new EventPrioritySearchField(i, column.Name, text);
                }                
                else if (fieldType == typeof(EventStatus))
                {
                    sf = new EventStatusSearchField(i, column.Name, text);
                }               
                else if (fieldType == typeof(RepeatDay))
                {
                    sf = new RepeatDaySearchField(i, column.Name, text);
                }
                else if (fieldType == typeof(RepeatRule))
                {
                    sf = new RepeatRuleSearchField(i, column.Name, text);
                }
                else if (fieldType == typeof(EventClass))
                {
                    sf = new EventClassSearchField(i, column.Name, text);
                }
                else
                {
                    sf = new TextSearchField(i, column.Name, text);
                }

                SearchFieldsToAdd.Add(sf);
            }
        }

        /// <summary>
        /// Bookmark changes can arrive off the UI thread. In that case the handler re-invokes
        /// itself through the workspace dispatcher and returns.
        /// </summary>
        void EntityBookMarksCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall<object, NotifyCollectionChangedEventArgs>(EntityBookMarksCollectionChanged, sender, e);
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (EntityBookmark eb in e.OldItems)
                {
                    // A removed bookmark releases its entity reference only when that entity is
                    // the selected row.
                    if (eb.Entity == SelectedItem)
                    {
                        eb.Entity = null;
                    }
                }
            }
        }

        public override void RefreshFilter()
        {
            if (VirtualDataView != null)
            {
                VirtualDataView.RefreshFilter();
            }
        }

        /// <summary>
        /// Ctrl+B edits a bookmark when the row is already bookmarked, or when it is itself an
        /// EntityBookmark, and creates a bookmark otherwise. For file rows the bookmark lookup is
        /// done on the Node, not on the wrapper.
        /// </summary>
        protected virtual void HandleCtrlB(KeyEventArgs e)
        {
            bool isControlPressed = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

            if (e.Key == Key.B)
            {
                if (isControlPressed)
                {
                    if (SelectedItem == null)
                    {
                        // Marks the key as handled so that B does not reach the grid when there is
                        // no current row.
                        e.Handled = true;
                        return;
                    }

                    ExclusionManager excludeManager = ServiceManager.Get<ReportService>().EntityFavoritesManager;
                    bool isEntityBookmark = SelectedItem as EntityBookmark != null;
                    bool isFileItem = SelectedItem as DataFileItem != null;
                    BookmarkCommandEventArgs args;
                    if (isEntityBookmark)
                    {
                        args = new BookmarkCommandEventArgs(BookmarkCommandStatus.Edit);
                    }
                    else
                    {
                        args = new BookmarkCommandEventArgs(excludeManager.IsExcluded(isFileItem ? ((DataFileItem)SelectedItem).Node : SelectedItem) ? BookmarkCommandStatus.Edit : BookmarkCommandStatus.Bookmark);
                    }

                    args.IsEntityBookmark = isEntityBookmark;

                    CtrlBPresses(args.CommandStatus);
                }
            }
        }

        /// <summary>
        /// Creating or editing a bookmark requires exactly one selected row. Unbookmark is passed
        /// through whatever the selection.
        /// </summary>
        protected virtual void CtrlBPresses(BookmarkCommandStatus status)
        {
            if (status == BookmarkCommandStatus.Bookmark ||
                status == BookmarkCommandStatus.Edit)
            {
                if (SelectedItems.Count > 1)
                {
                    MessageService.Show(ResourceService.GetString("EntityBookmarkPleaseSelectOneRecord"), "",
                                        MessageInput.Ok, MessageType.Information);

                    return;
                }
            }

            BookmarkButtonClicked(status);
        }

        /// <summary>
        /// Reached from Ctrl+B. It finds the project through the entity's data store, unlike
        /// HandleBookMark, which uses ProjectService.GetProjectByEntity. Any row that is neither a
        /// ModelVM nor a DataFileItem is ignored.
        /// </summary>
        private void BookmarkButtonClicked(BookmarkCommandStatus commandStatus)
        {
            if (SelectedItem == null)
                return;

            ProjectState project;

            object selectedObject;
            string tooltipText = null;
            bool isModelVM = typeof(ModelVM).IsAssignableFrom(SelectedItem.GetType());
            string pluralName = "";
            if (isModelVM)
            {
                selectedObject = ((ModelVM)SelectedItem).Data;
                pluralName = ViewModelService.GetPluralName(selectedObject.GetType());
                project = ((Model)selectedObject).ModelCollection.DataStore.ProjectState;
            }
            else
            {
                DataFileItem selectedNode = SelectedItem as DataFileItem;
                if (selectedNode == null)
                {
                    return;
                }

                selectedObject = ((DataFileItem)SelectedItem).Node;
                // The localized type name is looked up from the "Global" prefix plus the node's
                // first tag. A node with no tags yields the key "Global".
                pluralName =
                    ResourceService.GetString(string.Format("Global{0}",
                                                            ((Node)selectedObject).Tags.FirstOrDefault()));
                project = ((Node)selectedObject).FileSystem.DataStore.ProjectState;
            }

            // This stays false when the Bookmark dialog is cancelled, so the row shows as not
            // bookmarked afterwards.
            bool isBokmarked = false;

            switch (commandStatus)
            {
                case BookmarkCommandStatus.Unbookmark:

                    // Declining the prompt keeps the row flagged as bookmarked, and its tooltip is
                    // cleared.
                    if (
                        MessageService.Show(ResourceService.GetString("EntityBookmarkDoYouWantToUnbookmark"),
                                            ResourceService.GetString("EntityBookmarkUnbookmark"), MessageInput.YesNo, MessageType.Information)
                        == MessageResponse.Yes)
                    {
                        DeleteBookmark(selectedObject, project);
                        _bookmarkExclusionManager.SetExcluded(selectedObject, false);
                        tooltipText = null;
                    }
                    else
                    {
                        isBokmarked = true;
                    }
                    break;

                case BookmarkCommandStatus.Bookmark:
                    EntityBookmarkWindow eb = new EntityBookmarkWindow(selectedObject);
                    WorkspaceManager.SetMainFormAsOwner(eb);
                    bool? retVal = eb.ShowDialog();

                    if (retVal != null && (bool)retVal)
                    {
                        AddBookmark(new EntityBookmark
                        {
                            CreationDate = eb.CreationDate,
                            LastModifiedDate = eb.LastModifiedDate,
                            Description = eb.Description,
                            Entity = selectedObject,
                            EntityTypeName = pluralName,
                            BookmarkId = eb.Id,
                            Name = eb.Name,
                            ProjectGuid = project.Guid
                        }, project);

                        isBokmarked = true;

                        tooltipText = string.Format("{0}: {1} \n{2}: {3} \n{4}: {5} ", ResourceService.GetString("GlobalName"), eb.Name,
                                           ResourceService.GetString("GlobalDescription"),
                                           eb.Description, ResourceService.GetString("GlobalCreated"),
                                           eb.CreationDate);

                        _bookmarkExclusionManager.SetExcluded(selectedObject, true);
                    }
                    break;
                case BookmarkCommandStatus.Edit:
                    {
                        var entityBookmark = new EntityBookmarkWindow(selectedObject);
                        WorkspaceManager.SetMainFormAsOwner(entityBookmark);
                        var retVal1 = entityBookmark.ShowDialog();

                        if (retVal1 != null && (bool)retVal1)
                        {
                            EditBookmark(entityBookmark.Name, entityBookmark.Description, entityBookmark.LastModifiedDate,
                                         selectedObject, project);

                            tooltipText = string.Format("{0}: {1} \n{2}: {3} \n{4}: {5} \n{6}: {7}",
                                                        ResourceService.GetString("GlobalName"), entityBookmark.Name,
                                                       ResourceService.GetString("GlobalDescription"),
                                                       entityBookmark.Description, ResourceService.GetString("GlobalCreated"),
                                                       entityBookmark.CreationDate, ResourceService.GetString("GlobalModified"), entityBookmark.LastModifiedDate);
                        }
                        // Edit always leaves the row bookmarked, even when the dialog is
                        // cancelled. In that case tooltipText stays null.
                        isBokmarked = true;
                        break;
                    }
            }

            if (isModelVM)
            {
                ((ModelVM)SelectedItem).IsBookmarked = isBokmarked;
                ((ModelVM)SelectedItem).BookmarkTooltipText = tooltipText;
            }
            else
            {
                ((DataFileItem)SelectedItem).IsBookmarked = isBokmarked;
                ((DataFileItem)SelectedItem).BookmarkTooltipText = tooltipText;
            }

            // Setting the selection to null and then back forces a change notification, so bound
            // views re-read the row's bookmark flags.
            object itemToUpdate = SelectedItem;
            SelectedItem = null;
            SelectedItem = itemToUpdate;
        }

        /// <summary>
        /// Bookmarks are matched by IIdentifiable.Id. The entity and every stored bookmark entity
        /// must implement it, otherwise the cast throws. Only the first match is removed.
        /// </summary>
        protected void DeleteBookmark(object entity, ProjectState project)
        {
            EntityBookmark eb =
                                project.EntityBookmarks.Where(b => ((IIdentifiable)entity).Id == ((IIdentifiable)b.Entity).Id).
                                    FirstOrDefault();

            if (eb != null)
            {
                project.EntityBookmarks.Remove(eb);
            }
        }

        protected void AddBookmark(EntityBookmark bookmark, ProjectState project)
        {
            project.EntityBookmarks.Add(bookmark);
        }

        protected void EditBookmark(string name, string description, TimeStamp lastModifiedDate, object entity, ProjectState project)
        {
            EntityBookmark eb = project.EntityBookmarks.Where(b => ((IIdentifiable)entity).Id == ((IIdentifiable)b.Entity).Id).FirstOrDefault();
            if (eb != null)
            {
                eb.Name = name;
                eb.Description = description;
                eb.LastModifiedDate = lastModifiedDate;
            }
        }

        /// <summary>
        /// Null rows are always hidden. Everything else passes unless ExternalFilter rejects it.
        /// </summary>
        protected virtual bool FilterItem(object item)
        {
            if (item == null)
                return false;

            return ExternalFilter == null || ExternalFilter(item);
        }

        /// <summary>
        /// Excluded hides rows that are excluded, and Included hides rows that are not excluded.
        /// Any other status shows every row.
        /// </summary>
        protected bool FilterBySelectedState(object item)
        {
            switch (FilterSelectedStatus)
            {
                case FilterSelectedStatuses.Excluded:
                    if (_exclusionManager.IsExcluded(item))
                    {
                        return false;
                    }
                    break;
                case FilterSelectedStatuses.Included:
                    if (!_exclusionManager.IsExcluded(item))
                    {
                        return false;
                    }
                    break;
            }

            return true;

        }

        public virtual void SetGridSelection(WPFSearchMatch searchMatch)
        { }

        /// <summary>
        /// With no custom sort, every pair compares as equal, so the order is left to the provider.
        /// </summary>
        protected virtual int SortHandler(string name, object x, object y)
        {
            return CurrentCustomSort == null ? 0 : CurrentCustomSort.Compare(x, y);
        }


        protected virtual void Sort(GridSortEventArgs args)
        {
            if (CurrentCustomSort == null)
                return;

            // Marking the event handled stops the grid's built-in sort from also running.
            args.Handled = true;
            if (VirtualDataView != null)
            {
                using (VirtualDataView.DeferRefresh())
                {
                    // A replacing sort clears previous keys. Otherwise the field is appended as a
                    // secondary key. The custom comparer still tracks only the latest column.
                    if (args.ReplaceExisting)
                    {
                        VirtualDataView.SortDescriptions.Clear();
                        VirtualDataView.SortDescriptions.Add(new SortDescription(args.FieldName, args.Direction));
                    }
                    else
                    {
                        VirtualDataView.SortDescriptions.Add(
                            new SortDescription(args.FieldName, args.Direction));
                    }

                    CurrentCustomSort.Column = args.FieldName;
                    CurrentCustomSort.Direction = args.Direction;
                }
             }
        }

        /// <summary>
        /// Used by the toolbar commands. The current tooltip is read first, so a cancelled Bookmark
        /// dialog leaves the existing text in place.
        /// </summary>
        private void HandleBookMark(BookmarkCommandStatus status)
        {
            if (SelectedItem == null)
                return;

            ProjectState project;

            object selectedObject;
            string tooltipText = null;
            bool isModelVM = typeof(ModelVM).IsAssignableFrom(SelectedItem.GetType());
            string pluralName = "";
            if (isModelVM)
            {
                selectedObject = ((ModelVM)SelectedItem).Data;
                tooltipText = ((ModelVM)SelectedItem).BookmarkTooltipText;
                pluralName = ViewModelService.GetPluralName(selectedObject.GetType());
                project = ProjectService.GetProjectByEntity(selectedObject);
            }
            else
            {
                DataFileItem selectedNode = SelectedItem as DataFileItem;
                if (selectedNode == null)
                {
                    return;
                }

                selectedObject = ((DataFileItem)SelectedItem).Node;
                tooltipText = ((DataFileItem)SelectedItem).BookmarkTooltipText;
                pluralName =
                    ResourceService.GetString(string.Format("Global{0}",
                                                            ((Node)selectedObject).Tags.FirstOrDefault()));
                project = ProjectService.GetProjectByEntity(selectedObject);
            }

            bool isBokmarked = false;

            switch (status)
            {
                case BookmarkCommandStatus.Unbookmark:

                    if (
                        MessageService.Show(ResourceService.GetString("EntityBookmarkDoYouWantToUnbookmark"),
                                            ResourceService.GetString("EntityBookmarkUnbookmark"), MessageInput.YesNo, MessageType.Information)
                        == MessageResponse.Yes)
                    {
                        DeleteBookmark(selectedObject, project);
                        _bookmarkExclusionManager.SetExcluded(selectedObject, false);
                        tooltipText = null;
                    }
                    else
                    {
                        isBokmarked = true;
                    }
                    break;

                case BookmarkCommandStatus.Bookmark:
                    EntityBookmarkWindow eb = new EntityBookmarkWindow(selectedObject);
                    WorkspaceManager.SetMainFormAsOwner(eb);
                    bool? retVal = eb.ShowDialog();

                    if (retVal != null && (bool)retVal)
                    {
                        AddBookmark(new EntityBookmark
                        {
                            CreationDate = eb.CreationDate,
                            LastModifiedDate = eb.LastModifiedDate,
                            Description = eb.Description,
                            Entity = selectedObject,
                            EntityTypeName = pluralName,
                            BookmarkId = eb.Id,
                            Name = eb.Name,
                            ProjectGuid = project.Guid
                        }, project);

                        isBokmarked = true;

                        tooltipText = string.Format("{0}: {1} \n{2}: {3} \n{4}: {5} ", ResourceService.GetString("GlobalName"), eb.Name,
                                           ResourceService.GetString("GlobalDescription"),
                                           eb.Description, ResourceService.GetString("GlobalCreated"),
                                           eb.CreationDate);

                        _bookmarkExclusionManager.SetExcluded(selectedObject, true);
                    }
                    break;
                case BookmarkCommandStatus.Edit:
                    {
                        var entityBookmark = new EntityBookmarkWindow(selectedObject);
                        WorkspaceManager.SetMainFormAsOwner(entityBookmark);
                        var retVal1 = entityBookmark.ShowDialog();

                        if (retVal1 != null && (bool)retVal1)
                        {
                            EditBookmark(entityBookmark.Name, entityBookmark.Description, entityBookmark.LastModifiedDate,
                                         selectedObject, project);

                            tooltipText = string.Format("{0}: {1} \n{2}: {3} \n{4}: {5} \n{6}: {7}",
                                                        ResourceService.GetString("GlobalName"), entityBookmark.Name,
                                                       ResourceService.GetString("GlobalDescription"),
                                                       entityBookmark.Description, ResourceService.GetString("GlobalCreated"),
                                                       entityBookmark.CreationDate, ResourceService.GetString("GlobalModified"), entityBookmark.LastModifiedDate);
                        }
                        isBokmarked = true;
                        break;
                    }
            }

            if (isModelVM)
            {
                ((ModelVM)SelectedItem).IsBookmarked = isBokmarked;
                ((ModelVM)SelectedItem).BookmarkTooltipText = tooltipText;
            }
            else
            {
                ((DataFileItem)SelectedItem).IsBookmarked = isBokmarked;
                ((DataFileItem)SelectedItem).BookmarkTooltipText = tooltipText;
            }

            object itemToUpdate = SelectedItem;
            SelectedItem = null;
            SelectedItem = itemToUpdate;
        }

        /// <summary>
        /// Normalizes values for case-insensitive matching. Null becomes an empty string, so it
        /// matches only an empty search text.
        /// </summary>
        protected static string GetStringForSearch(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return value.ToString().ToLower();
        }

        /// <summary>
        /// Dispose here does not call base.Dispose. The _tableData cast throws if the table does
        /// not implement IDisposable, and a second call throws because the field has been set to
        /// null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (!IsDisposed)
            {
                if (disposing)
                {
                    _collection.CollectionChanged -= EntityBookMarksCollectionChanged;
                    if (VirtualDataView != null)
                    {
                        VirtualDataView.Dispose();
                    }
                    ((IDisposable)_tableData).Dispose();
                    _tableData = null;
                    _highlightedMatches = null;
                }
            }
        }
    }
}
