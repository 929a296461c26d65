using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Data;
using Data.Core;
using Data.Models;
using Data.Models.Calendar;
using Data.Models.TelephonyModels;
using Logic.Services.Media;
using Logic.Services.Project;
using Logic.Services.Reports;
using Microsoft.Practices.Prism.Events;
using Services;
using Services.JumpService;
using Services.Logger;
using Services.Messages;
using Services.Translation;
using Utils.Collections;
using Utils.Types;
using WPFComponents.ExportCommands;
using WPFComponents.ImageTable.AdvancedSearch;
using WPFComponents.ModelPresenter;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;
using WPFComponents.ViewModels;
using WPFComponents.WPFGrid;
using WPFComponents.Workspace;
using ViewModels;
using RepeatDay = Data.Models.Calendar.RepeatDay;

namespace WPFComponents.ModelViewers.WpfDataGrid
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
        private readonly ObservableList<EntityBookmark> _collection = ProjectService.ActiveProject == null ? null : ProjectService.ActiveProject.EntityBookmarks;

        private FilterSelectedStatuses _filterSelected;
        private bool _filterDeleted;
        private readonly ExclusionManager _exclusionManager;
        private readonly ExclusionManager _bookmarkExclusionManager;
        private readonly IEventAggregator _eventAggregator;

        private bool _isAdvancedSearch;
        private bool _filterHasTranslation;
        private bool _filterNoTranslation;
        private bool _filterIsHighConfidence;
        private bool _filterIsLowConfidence;
        private bool _filterHasAttachment;
        private bool _filterNoAttachment;
        private bool _filterHasPosition;
        private bool _filterNoPosition;
        private bool _filterIsAttachment;
        private bool _filterIsNotAttachment;
        private EventDirection? _attachmentDirection;
        private RelatedEventTypeSearchField _attachmentSearchTypes;
        #endregion

        protected WpfDataGridVM()
        {
            // Subscribing in the constructor means this instance stays referenced by the project's
            // bookmark list until Dispose runs.
            if (_collection != null)
            {
                _collection.CollectionChanged += EntityBookMarksCollectionChanged;
            }
            // Two separate managers are used. The favorites manager records which entities are
            // bookmarked, while the exclusion manager records which records are unchecked. Both
            // are keyed by the underlying entity, not by the row wrapper.
            _bookmarkExclusionManager = ServiceManager.Get<ReportService>().EntityFavoritesManager;
            _exclusionManager = ServiceManager.Get<ReportService>().ExclusionManager;

            _eventAggregator = ServiceManager.Get<IEventAggregator>();
            _eventAggregator.GetEvent<TranslationChangedEvent>().Subscribe(OnTranslationChanged, ThreadOption.UIThread);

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
        public ICommand BookmarkCommand { get; protected set; }
        public ICommand EditBookmarkCommand { get; protected set; }
        public ICommand ExportMailToFileCommand { get; protected set; }
        public ICommand ExportLocationToKmlCommand { get; protected set; }
        public ICommand ExportJourneyToKmlCommand { get; protected set; }
        public ICommand ContextMenuIsOpeningCommand { get; protected set; }

        #endregion

        public ObservableCollection<SearchField> SearchFieldsToAdd { get; private set; }

        public ObservableCollection<SearchField> AdditionalSearchFields { get; private set; }

        /// <summary>
        /// Whether the view showing this grid is the active one. Inactive grids skip refreshes that
        /// only matter on screen.
        /// </summary>
        public bool IsActivated { get; set; }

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

        #region Quick filters

        public bool FilterHasTranslation
        {
            get { return _filterHasTranslation; }
            set { SetFilterFlag(ref _filterHasTranslation, value, "FilterHasTranslation"); }
        }

        public bool FilterNoTranslation
        {
            get { return _filterNoTranslation; }
            set { SetFilterFlag(ref _filterNoTranslation, value, "FilterNoTranslation"); }
        }

        public bool FilterIsHighConfidence
        {
            get { return _filterIsHighConfidence; }
            set { SetFilterFlag(ref _filterIsHighConfidence, value, "FilterIsHighConfidence"); }
        }

        public bool FilterIsLowConfidence
        {
            get { return _filterIsLowConfidence; }
            set { SetFilterFlag(ref _filterIsLowConfidence, value, "FilterIsLowConfidence"); }
        }

        public bool FilterHasAttachment
        {
            get { return _filterHasAttachment; }
            set { SetFilterFlag(ref _filterHasAttachment, value, "FilterHasAttachment"); }
        }

        public bool FilterNoAttachment
        {
            get { return _filterNoAttachment; }
            set { SetFilterFlag(ref _filterNoAttachment, value, "FilterNoAttachment"); }
        }

        public bool FilterHasPosition
        {
            get { return _filterHasPosition; }
            set { SetFilterFlag(ref _filterHasPosition, value, "FilterHasPosition"); }
        }

        public bool FilterNoPosition
        {
            get { return _filterNoPosition; }
            set { SetFilterFlag(ref _filterNoPosition, value, "FilterNoPosition"); }
        }

        /// <summary>
        /// Keeps only files that were attached to some event.
        /// </summary>
        public bool FilterIsAttachment
        {
            get { return _filterIsAttachment; }
            set { SetFilterFlag(ref _filterIsAttachment, value, "FilterIsAttachment"); }
        }

        /// <summary>
        /// Keeps only files that were attached to no event.
        /// </summary>
        public bool FilterIsNotAttachment
        {
            get { return _filterIsNotAttachment; }
            set { SetFilterFlag(ref _filterIsNotAttachment, value, "FilterIsNotAttachment"); }
        }

        /// <summary>
        /// Keeps only files attached to an event of this direction; null keeps all.
        /// </summary>
        public EventDirection? AttachmentDirection
        {
            get { return _attachmentDirection; }
            set
            {
                if (_attachmentDirection != value)
                {
                    _attachmentDirection = value;
                    OnPropertyChanged("AttachmentDirection");
                    RefreshFilter();
                }
            }
        }

        /// <summary>
        /// The kinds of events the files of this table were attached to; choosing some keeps only
        /// the files attached to one of them. Built on Initialize.
        /// </summary>
        public RelatedEventTypeSearchField AttachmentSearchTypes
        {
            get { return _attachmentSearchTypes; }
            private set
            {
                if (_attachmentSearchTypes != null)
                {
                    _attachmentSearchTypes.RefreshFilter -= SearchFieldRefreshFilter;
                }
                _attachmentSearchTypes = value;
                if (_attachmentSearchTypes != null)
                {
                    _attachmentSearchTypes.RefreshFilter += SearchFieldRefreshFilter;
                }
                OnPropertyChanged("AttachmentSearchTypes");
            }
        }

        private void SetFilterFlag(ref bool field, bool value, string propertyName)
        {
            if (field != value)
            {
                field = value;
                OnPropertyChanged(propertyName);
                RefreshFilter();
            }
        }

        #endregion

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

        /// <summary>
        /// The project of the table, or the active project when no project has the table's Guid.
        /// Set by Initialize.
        /// </summary>
        protected ProjectState Project { get; private set; }

        #region Show properties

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

        private bool _showMetadataFilters;
        public bool ShowMetadataFilters
        {
            get { return _showMetadataFilters; }
            set
            {
                _showMetadataFilters = value;
                OnPropertyChanged("ShowMetadataFilters");
            }
        }

        private bool _showAttachmentFilter;
        public bool ShowAttachmentFilter
        {
            get { return _showAttachmentFilter; }
            set
            {
                _showAttachmentFilter = value;
                OnPropertyChanged("ShowAttachmentFilter");
            }
        }

        private bool _showHasAttachmentFilter;
        public bool ShowHasAttachmentFilter
        {
            get { return _showHasAttachmentFilter; }
            set
            {
                _showHasAttachmentFilter = value;
                OnPropertyChanged("ShowHasAttachmentFilter");
            }
        }

        private bool _showHasPositionFilter;
        public bool ShowHasPositionFilter
        {
            get { return _showHasPositionFilter; }
            set
            {
                _showHasPositionFilter = value;
                OnPropertyChanged("ShowHasPositionFilter");
            }
        }

        private bool _showConfidence;
        public bool ShowConfidence
        {
            get { return _showConfidence; }
            set
            {
                _showConfidence = value;
                OnPropertyChanged("ShowConfidence");
            }
        }

        #endregion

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
                        // SelectedItem may be null here. ExclusionManager.ToggleExcluded ignores
                        // anything that is not identifiable.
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

        protected virtual bool IsItemBookMarked(object item)
        {
            return false;
        }

        /// <summary>
        /// Toggles the bookmark on the current row. Rows that are already bookmarked take the
        /// delete path, which asks for confirmation.
        /// </summary>
        protected virtual void BookmarkCommand_Executed()
        {
            var item = SelectedItem;

            if (item == null)
                return;

            bool isBookmarked = IsItemBookMarked(item);

            BookmarkCommandStatus status = isBookmarked ? BookmarkCommandStatus.Delete : BookmarkCommandStatus.Add;
            HandleBookMark(status);
        }

        protected virtual void EditBookmarkCommand_Executed(BookmarkCommandEventArgs args)
        {
            HandleBookMark(args != null ? args.CommandStatus : BookmarkCommandStatus.Edit);
        }

        protected virtual void ResetGridLayoutCommand_Executed()
        { }

        #endregion

        /// <summary>
        /// The custom sort is created once, from the table's data type. A subclass that sets it
        /// earlier keeps its own.
        /// </summary>
        protected virtual void SetCustomSort()
        {
            if (CurrentCustomSort == null)
            {
                CurrentCustomSort = CustomSortAttribute.CreateSort(_tableData.DataType);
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
                VirtualDataView.SortDescriptions.Clear();
                VirtualDataView.SortDescriptions.Add(new SortDescription(sortDesc.PropertyName, direction));
            }
        }

        protected virtual void UpdateSortManager(GridSortEventArgs args)
        {
        }

        /// <summary>
        /// Links each row to its project bookmark, for the rows whose entity the favorites manager
        /// marks as bookmarked.
        /// </summary>
        private void SetBookmarkedItemsProperties()
        {
            if (!typeof(PAItemVM).IsAssignableFrom(_tableData.DataType) || Project == null || Project.EntityBookmarks == null)
            {
                return;
            }

            var bookmarks = Project.EntityBookmarks.Where(b => b.Entity != null)
                                   .GroupBy(b => b.Entity.Id)
                                   .ToDictionary(g => g.Key, g => g.First());

            foreach (var item in _tableData.Data.OfType<PAItemVM>())
            {
                if (item.Data == null || !_bookmarkExclusionManager.IsExcluded(item.Data))
                {
                    continue;
                }

                EntityBookmark bookmark;
                if (bookmarks.TryGetValue(item.Data.Id, out bookmark))
                {
                    item.Bookmark = bookmark;
                }
            }
        }

        public override void Initialize(object param)
        {
            // _tableData must be set before base.Initialize, which calls GetItemsProvider and
            // therefore reads _tableData.Data, and InitializeCommands, which may read Project.
            _tableData = param as ITableData;
            Project = ProjectService.Projects.FirstOrDefault(p => p.Guid == _tableData.ProjectGuid) ?? ProjectService.ActiveProject;
            base.Initialize(param);

            // Order matters. Row flags are set before sorting, and the comparer must exist before
            // SetFirstTimeSort, which returns early when it is null.
            SetBookmarkedItemsProperties();
            SetCustomSort();
            SetFirstTimeSort();

            ((ExportEmailsToFilesCommand)ExportMailToFileCommand).Project = Project;
            ((ExportLocationsToKmlCommand)ExportLocationToKmlCommand).Project = Project;
            ((ExportJourneysToKmlCommand)ExportJourneyToKmlCommand).Project = Project;

            AttachmentSearchTypes = new RelatedEventTypeSearchField(0, "AttachmentSearchTypes",
                ResourceService.GetString("AttachmentInformationTypes"), GetAvailableRelatedEventTypes());

            // Search fields are built only when a first row exists and is non-null.
            if (VirtualDataView.Collection.Count > 0)
            {
                SelectedItem = VirtualDataView.Collection[0];
                if (SelectedItem != null)
                {
                    SelectedItems.Add(SelectedItem);
                    InitializeSearchFields();
                }
            }
        }

        /// <summary>
        /// The kinds of events the rows were attached to, offered by the attachment filters. None
        /// by default.
        /// </summary>
        protected virtual IEnumerable<RelatedEventType> GetAvailableRelatedEventTypes()
        {
            return Enumerable.Empty<RelatedEventType>();
        }

        /// <summary>
        /// Appends one search field per filterable column that has none yet. Field ids continue
        /// from the current count, so with 2 existing fields the first new one gets id 3.
        /// </summary>
        protected virtual void InitializeSearchFields()
        {
            var existing = new HashSet<string>(SearchFieldsToAdd.Select(f => f.Name));
            var columns = _tableData.Columns.Where(c => c.IsFilterable && !existing.Contains(c.Name));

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
                else if (fieldType == typeof(LocationsSearchField))
                {
                    sf = new LocationsSearchField(i, column.Name, text);
                }
                else if (fieldType == typeof(TimelineDirectionSearchField))
                {
                    sf = new TimelineDirectionSearchField(i, column.Name, text);
                }
                else if (fieldType == typeof(RelatedEventTypeSearchField))
                {
                    sf = new RelatedEventTypeSearchField(i, column.Name, text, GetAvailableRelatedEventTypes());
                }
                else if (fieldType == typeof(EventDirectionSearchField) || fieldType == typeof(EventDirection))
                {
                    sf = new EventDirectionSearchField(i, column.Name, text);
                }
                else if (fieldType == typeof(CallType))
                {
                    sf = new CallTypeSearchField(i, column.Name, text);
                }
                else if (fieldType == typeof(System.Net.Mail.MailPriority))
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
        /// itself through the workspace dispatcher and returns. Rows of a removed bookmark lose it,
        /// and rows of an added bookmark's entity take it.
        /// </summary>
        void EntityBookMarksCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall<object, NotifyCollectionChangedEventArgs>(EntityBookMarksCollectionChanged, sender, e);
                return;
            }

            if (_tableData == null)
            {
                return;
            }

            var rows = _tableData.Data.OfType<PAItemVM>().ToList();
            if (e.OldItems != null)
            {
                foreach (EntityBookmark eb in e.OldItems)
                {
                    foreach (var row in rows.Where(r => r.Bookmark == eb))
                    {
                        row.Bookmark = null;
                    }
                }
            }
            if (e.NewItems != null)
            {
                foreach (EntityBookmark eb in e.NewItems)
                {
                    if (eb.Entity == null)
                    {
                        continue;
                    }
                    foreach (var row in rows.Where(r => r.Data != null && r.Data.Id == eb.Entity.Id))
                    {
                        row.Bookmark = eb;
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
        /// EntityBookmark, and adds a bookmark otherwise. For file rows the bookmark lookup is
        /// done on the Node, not on the wrapper.
        /// </summary>
        protected virtual void HandleCtrlB(KeyEventArgs e)
        {
            bool isControlPressed = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

            if (e.Key == Key.B && isControlPressed)
            {
                if (SelectedItem == null)
                {
                    // Marks the key as handled so that B does not reach the grid when there is
                    // no current row.
                    e.Handled = true;
                    return;
                }

                bool isEntityBookmark = SelectedItem is EntityBookmark;
                var fileItem = SelectedItem as DataFileItem;
                BookmarkCommandStatus status;
                if (isEntityBookmark)
                {
                    status = BookmarkCommandStatus.Edit;
                }
                else
                {
                    status = _bookmarkExclusionManager.IsExcluded(fileItem != null ? fileItem.Node : SelectedItem)
                        ? BookmarkCommandStatus.Edit
                        : BookmarkCommandStatus.Add;
                }

                CtrlBPresses(status);
            }
        }

        /// <summary>
        /// Adding or editing a bookmark requires exactly one selected row. Delete is passed
        /// through whatever the selection.
        /// </summary>
        protected virtual void CtrlBPresses(BookmarkCommandStatus status)
        {
            if (status == BookmarkCommandStatus.Add ||
                status == BookmarkCommandStatus.Edit)
            {
                if (SelectedItems.Count > 1)
                {
                    MessageService.Show(ResourceService.GetString("EntityBookmarkPleaseSelectOneRecord"), "",
                                        MessageInput.Ok, MessageType.Information);

                    return;
                }
            }

            HandleBookMark(status);
        }

        /// <summary>
        /// Bookmarks are matched by IIdentifiable.Id. Only the first match is removed.
        /// </summary>
        protected void DeleteBookmark(IIdentifiable entity, ProjectState project)
        {
            EntityBookmark eb = project.EntityBookmarks.FirstOrDefault(b => b.Entity != null && entity.Id == b.Entity.Id);

            if (eb != null)
            {
                project.EntityBookmarks.Remove(eb);
            }
        }

        protected void AddBookmark(EntityBookmark bookmark, ProjectState project)
        {
            if (project.EntityBookmarks == null)
            {
                project.EntityBookmarks = new ObservableList<EntityBookmark>();
            }
            project.EntityBookmarks.Add(bookmark);
        }

        protected void EditBookmark(string name, string description, TimeStamp lastModifiedDate, EntityBookmark bookmark)
        {
            if (bookmark != null)
            {
                bookmark.Name = name;
                bookmark.Description = description;
                bookmark.LastModifiedDate = lastModifiedDate;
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
        /// Selected keeps the rows included in reports (not excluded), and Unselected keeps the
        /// excluded ones. ShowAll shows every row.
        /// </summary>
        protected bool FilterBySelectedState(object item)
        {
            switch (FilterSelectedStatus)
            {
                case FilterSelectedStatuses.Selected:
                    if (_exclusionManager.IsExcluded(item))
                    {
                        return false;
                    }
                    break;
                case FilterSelectedStatuses.Unselected:
                    if (!_exclusionManager.IsExcluded(item))
                    {
                        return false;
                    }
                    break;
            }

            return true;

        }

        /// <summary>
        /// Clears every filter when the given row is missing or hidden by the current filters, so
        /// that a jump to it finds it in the view.
        /// </summary>
        protected void CheckFilteringSelectedItem(object item)
        {
            if (item != null && FilterItem(item))
            {
                return;
            }

            foreach (var field in AdditionalSearchFields)
            {
                field.RefreshFilter -= SearchFieldRefreshFilter;
                field.Clear();
                field.RefreshFilter += SearchFieldRefreshFilter;
            }
            _isAdvancedSearch = false;
            _filterDeleted = false;
            _filterSelected = default(FilterSelectedStatuses);
            _filterHasTranslation = _filterNoTranslation = false;
            _filterIsHighConfidence = _filterIsLowConfidence = false;
            _filterHasAttachment = _filterNoAttachment = false;
            _filterHasPosition = _filterNoPosition = false;
            _filterIsAttachment = _filterIsNotAttachment = false;
            _attachmentDirection = null;
            if (_attachmentSearchTypes != null)
            {
                _attachmentSearchTypes.RefreshFilter -= SearchFieldRefreshFilter;
                _attachmentSearchTypes.Clear();
                _attachmentSearchTypes.RefreshFilter += SearchFieldRefreshFilter;
            }
            // Setting Filter refreshes the view once; the empty name tells bindings that every
            // flag changed.
            Filter = null;
            RefreshFilter();
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Selects the row of the given search hit; subclasses find the row and the field.
        /// </summary>
        public virtual void SetGridSelection(WPFSearchMatch searchMatch, bool forceClearFilter)
        { }

        /// <summary>
        /// Selects the row of the jump target's item, clearing the filters first when they hide
        /// it. Nothing happens when the table has no such row.
        /// </summary>
        public void SetGridSelection(JumpTarget target)
        {
            var row = FindRow(target);
            if (row == null)
            {
                return;
            }

            CheckFilteringSelectedItem(row);
            SelectedItems.Clear();
            SetCurrentItem(row);
            SelectedItems.Add(row);
        }

        public virtual TryJumpResultArgs CanSetGridSelection(WPFSearchMatch searchMatch)
        {
            return TryJumpResultArgs.Ok;
        }

        /// <summary>
        /// Ok when the target's row is in the view, ItemFiltered when the filters hide it, and
        /// FailedUnknown when the table has no such row.
        /// </summary>
        public TryJumpResultArgs CanSetGridSelection(JumpTarget target)
        {
            var row = FindRow(target);
            if (row == null)
            {
                return new TryJumpResultArgs(TryJumpResult.FailedUnknown);
            }

            return FilterItem(row) ? TryJumpResultArgs.Ok : new TryJumpResultArgs(TryJumpResult.ItemFiltered);
        }

        private object FindRow(JumpTarget target)
        {
            if (_tableData == null || target == null || target.Target == null)
            {
                return null;
            }

            var id = target.Target.Id;
            foreach (var row in _tableData.Data)
            {
                var item = row as PAItemVM;
                var identifiable = item != null ? item.Data : row as IIdentifiable;
                if (identifiable != null && identifiable.Id == id)
                {
                    return row;
                }
            }
            return null;
        }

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
        /// Used by the toolbar commands and Ctrl+B. Works on the current row's entity: the model of
        /// a model row, the node of a file row. Rows of other kinds are ignored.
        /// </summary>
        private void HandleBookMark(BookmarkCommandStatus status)
        {
            var item = SelectedItem as PAItemVM;
            if (item == null || item.Data == null)
                return;

            IIdentifiable selectedObject = item.Data;
            ProjectState project = ProjectService.GetProjectByEntity(selectedObject) ?? Project;
            if (project == null)
                return;

            string pluralName;
            var fileItem = item as DataFileItem;
            if (fileItem != null)
            {
                // The localized type name is looked up from the "Global" prefix plus the node's
                // first tag. A node with no tags yields the key "Global".
                pluralName = ResourceService.GetString(string.Format("Global{0}", fileItem.Node.Tags.FirstOrDefault()));
            }
            else
            {
                pluralName = ViewModelService.GetPluralName(selectedObject.GetType());
            }

            switch (status)
            {
                case BookmarkCommandStatus.Delete:
                    if (
                        MessageService.Show(ResourceService.GetString("EntityBookmarkDoYouWantToUnbookmark"),
                                            ResourceService.GetString("EntityBookmarkUnbookmark"), MessageInput.YesNo, MessageType.Information)
                        == MessageResponse.Yes)
                    {
                        DeleteBookmark(selectedObject, project);
                        _bookmarkExclusionManager.SetExcluded(selectedObject, false);
                        item.Bookmark = null;
                    }
                    break;

                case BookmarkCommandStatus.Add:
                    var eb = new EntityBookmarkWindow.EntityBookmarkWindow(selectedObject);
                    WorkspaceManager.SetMainFormAsOwner(eb);
                    bool? retVal = eb.ShowDialog();

                    if (retVal == true)
                    {
                        var bookmark = new EntityBookmark
                        {
                            CreationDate = eb.CreationDate,
                            LastModifiedDate = eb.LastModifiedDate,
                            Description = eb.Description,
                            Entity = selectedObject,
                            EntityTypeName = pluralName,
                            BookmarkId = eb.Id,
                            Name = eb.Name,
                            ProjectGuid = project.Guid
                        };
                        AddBookmark(bookmark, project);
                        _bookmarkExclusionManager.SetExcluded(selectedObject, true);
                        item.Bookmark = bookmark;
                    }
                    break;

                case BookmarkCommandStatus.Edit:
                    {
                        var entityBookmark = new EntityBookmarkWindow.EntityBookmarkWindow(selectedObject);
                        WorkspaceManager.SetMainFormAsOwner(entityBookmark);
                        var editDialogResult = entityBookmark.ShowDialog();

                        if (editDialogResult == true)
                        {
                            var bookmark = item.Bookmark ?? project.EntityBookmarks.FirstOrDefault(b => b.Entity != null && b.Entity.Id == selectedObject.Id);
                            EditBookmark(entityBookmark.Name, entityBookmark.Description, entityBookmark.LastModifiedDate, bookmark);
                            item.Bookmark = bookmark;
                        }
                        break;
                    }
            }

            // Setting the selection to null and then back forces a change notification, so bound
            // views re-read the row's bookmark flags.
            object itemToUpdate = SelectedItem;
            SelectedItem = null;
            SelectedItem = itemToUpdate;
        }

        /// <summary>
        /// Rows shown with translation filters on are filtered again when translations change.
        /// </summary>
        protected virtual void OnTranslationChanged(TranslationChangedEventArgs e)
        {
            if (FilterHasTranslation || FilterNoTranslation)
            {
                RefreshFilter();
            }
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
        /// The table and its rows are disposed with the grid; a second call does nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (_collection != null)
                    {
                        _collection.CollectionChanged -= EntityBookMarksCollectionChanged;
                    }
                    _eventAggregator.GetEvent<TranslationChangedEvent>().Unsubscribe(OnTranslationChanged);
                    if (VirtualDataView != null)
                    {
                        VirtualDataView.Dispose();
                    }
                    if (_tableData != null)
                    {
                        _tableData.Dispose();
                        _tableData = null;
                    }
                    _highlightedMatches = null;
                }
            }
        }
    }
}
