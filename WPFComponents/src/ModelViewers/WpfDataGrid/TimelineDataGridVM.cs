/*
 * Shows timeline entries in a grid that groups rows by calendar day and sorts by timestamp. The
 * constructor sets the toolbar and filter flags. SetFirstTimeSort installs the initial ascending
 * TL_TimeStamp sort and the day grouping, and IsGroupBy adds or clears that grouping later.
 * SortHandler applies the current custom sort and breaks ties by each item's Index, and chosen
 * sorts are stored per project in SortManager. Filtering combines the quick attachment and
 * position filters in FilterItem with per-field tests in FilterField, for the search fields
 * declared by InitializeSearchFields and typed by GetFieldType.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Common.Resources;
using Data.Models;
using Logic.Services.Project;
using Logic.Services.Reports;
using Services;
using WPFComponents.DataVirtualization;
using WPFComponents.ImageTable.AdvancedSearch;
using WPFComponents.ModelPresenter;
using WPFComponents.Utils.MVVM;
using WPFComponents.ViewModels;
using WPFComponents.WPFGrid;

namespace WPFComponents.ModelViewers.WpfDataGrid
{
    public class TimelineDataGridVM : ModelDataGridVM
    {
        private bool _isGroupBy;
        private bool _isTimelineView;

        public TimelineDataGridVM()
        {
        ShowRightPaneButton = true;
            
            ShowCreateConversationButton = false;
            ShowHasAttachmentFilter = true;
            ShowHasPositionFilter = true;
           
            // Assigned through the field, which skips RefreshGroupBy during construction.
            _isGroupBy = true;
            IsTimelineView = true;
            ShowExportToXml = false;
            ShowBookmarkButtons = true;
        }

        #region Properties

        public bool IsGroupBy
        {
            get
            {
                return _isGroupBy;
            }
            set
            {
                if (_isGroupBy != value)
                {
                    _isGroupBy = value;
                    // The grouping changes before the notification is raised, so listeners see a
                    // view that is already regrouped.
                    RefreshGroupBy();
                    OnPropertyChanged("IsGroupBy");
                }
            }
        }

        public bool IsTimelineView
        {
            get
            {
                return _isTimelineView;
            }
            set
            {
                if (_isTimelineView != value)
                {
                    _isTimelineView = value;
                    OnPropertyChanged("IsTimelineView");
                }
            }
        }

        #endregion

        #region Methods

        public override void Initialize(object param)
        {
            base.Initialize(param);
            // An empty view gets no selection, only the index pass.
            if (VirtualDataView.Collection.Count == 0)
            {
                ModelItemsProvider.SetIndexes();
                return;
            }

            // When grouping puts a group header first, the first data row after it is selected
            // instead.
            var element = VirtualDataView.Collection[0];
            if (typeof(GroupItem).IsAssignableFrom(element.GetType()))
            {
                // If the group header is the only element, nothing is selected.
                if (VirtualDataView.Collection.Count > 1)
                {
                    element = VirtualDataView.Collection[1];
                    // Only this branch also moves the current item; an ungrouped first row is just
                    // added to SelectedItems.
                    SetCurrentItem(element);
                    SelectedItems.Add(element);
                }
            }
            else
            {
                SelectedItems.Add(element);
            }
            // Runs after the selection step on the non-empty path, just as it does on the empty
            // path above.
            ModelItemsProvider.SetIndexes();
    }
    protected override ISelectableItemsProvider GetItemsProvider()
    {
            // Passes GetGroupValue as the grouping callback and sets GroupsOpenByDefault on the
            // provider.
            return new ModelDataProvider(_tableData.Data.Cast<object>().ToList(), SortHandler, FilterItem, GetGroupValue) { GroupsOpenByDefault = true };
    }

    /// <summary>
    /// Ignores propertyName. Returns the timestamp's year, month and day as a midnight DateTime of
    /// unspecified kind, so all entries from one calendar day share a key. The day comes from the
    /// DateTimeOffset's own offset, not from local time. Items that are not TimeLineModelVM make
    /// the cast throw.
    /// </summary>
    protected virtual object GetGroupValue(string propertyName, object item)
    {
        var tlItem = (TimeLineModelVM)item;
        DateTimeOffset time = tlItem.TimeStamp;    
        return new DateTime(time.Year,tlItem.TimeStamp.Month,tlItem.TimeStamp.Day);
    }

    /// <summary>
    /// With no custom sort, every pair compares equal. Otherwise the custom comparer decides first.
    /// A tie between two TimeLineModelVM items falls back to Index: equal timestamps with indexes 4
    /// and 7 put 4 first. Ties involving other types stay at 0.
    /// </summary>
    protected override int SortHandler(string name, object x, object y)
    {
            if (CurrentCustomSort == null)
        {
            return 0;
        }

            var item1 = x as TimeLineModelVM;
            var item2 = y as TimeLineModelVM;

            var res = CurrentCustomSort.Compare(x, y);
            if (res != 0)
                return res;

            if (item1 != null && item2 != null)
            {
                return item1.Index.CompareTo(item2.Index);
            }

            return res;
        }

    protected override void SetFirstTimeSort()
    {
            Stopwatch sw = Stopwatch.StartNew();

            // DeferRefresh batches the sort and group additions into one refresh when the block
            // ends. The custom sort column is set to match the sort description, so SortHandler
            // and the view agree.
            using (VirtualDataView.DeferRefresh())
            {
                CurrentCustomSort.Column = "TL_TimeStamp";
                CurrentCustomSort.Direction = ListSortDirection.Ascending;
                VirtualDataView.SortDescriptions.Add(new SortDescription("TL_TimeStamp", ListSortDirection.Ascending));
                VirtualDataView.GroupDescriptions.Add(new GroupItemDescription("GroupingTimeStamp"));
            }

            sw.Stop();
        }

        /// <summary>
        /// Gives the timeline columns their own search field types; any other name falls through to
        /// the base mapping.
        /// </summary>
        protected override Type GetFieldType(string name)
    {
        if (name == "TL_Description")
                return typeof (TextSearchField);

        if (name == "TL_TimeStamp")
                return typeof (DateTimeSearchField);

            if (name == "TL_Direction")
                return typeof(TimelineDirectionSearchField);

            if (name == "TL_Attachments")
            return typeof(AttachmentsSearchField);

        if (name == "TL_Position")
                return typeof(LocationsSearchField);

        return base.GetFieldType(name);
    }

    protected override void Sort (WPFGrid.GridSortEventArgs args)
    {
            // Marking the event handled keeps the grid from applying its own sort.
            args.Handled = true;

            Stopwatch sw = Stopwatch.StartNew();
            if (VirtualDataView != null)
                using (VirtualDataView.DeferRefresh())
                {
                    // ReplaceExisting drops the earlier sort levels; otherwise the new field
                    // becomes an extra level after them.
                    if (args.ReplaceExisting)
                    {
                        VirtualDataView.SortDescriptions.Clear();
                        VirtualDataView.SortDescriptions.Add(new SortDescription(args.FieldName, args.Direction));
                    }
                    else
                    {
                        VirtualDataView.SortDescriptions.Add(new SortDescription(args.FieldName, args.Direction));
                    }

                
                    // CurrentCustomSort tracks only the latest column and direction. When
                    // VirtualDataView is null it is left unchanged.
                    CurrentCustomSort.Column = args.FieldName;
                    CurrentCustomSort.Direction = args.Direction;
                }
            sw.Stop();
    }

        private void RefreshGroupBy()
        {
            // Called only on an actual change of IsGroupBy, so true adds one day grouping and
            // false removes every group description.
            if (IsGroupBy)
            {
                VirtualDataView.GroupDescriptions.Add(new GroupItemDescription("GroupingTimeStamp"));
            }
            else
            {
                VirtualDataView.GroupDescriptions.Clear();
            }

        }

        protected override List<SortTableViewDescription> GetSortFromManager()
        {
            // Saved sorts are looked up by the active project's Guid and the TimeLineModelVM type.
            return SortManager.GetSortDescriptions(ProjectService.ActiveProject.Guid, typeof(TimeLineModelVM));
        }

        protected override void UpdateSortManager(WPFGrid.GridSortEventArgs args)
        {
            // The tag is the first of Tags when Tags exists, which is the default value if Tags is
            // empty. Otherwise it is the category's property name, or null when there is no
            // category.
            var tagName = _tableData.Tags != null
                ? _tableData.Tags.FirstOrDefault()
                : (_tableData.Category != null ? _tableData.Category.PropertyName : null);
            var categoryName = _tableData.Category != null ? _tableData.Category.CategoryCaption : null;

            // The stored sort for this field, category and tag is removed before the new direction
            // is added, so sorting a column again does not pile up entries.
            SortManager.RemoveSortDescription(ProjectGuid, typeof(TimeLineModelVM), args.FieldName, categoryName, tagName);
            SortManager.AddSortDescription(ProjectGuid, typeof(TimeLineModelVM), args.FieldName, args.Direction.ToString(), categoryName, tagName);
        }

        protected override void InitializeSearchFields()
        {
            var typeSearchField = new TimelineTypeSearchField(1, "TL_Type", ResourceService.GetString("GlobalType"));
            // The type values are the distinct non-null localized type names in the data. Cast
            // throws if any row is not a TimeLineModelVM.
            typeSearchField.Values.AddRange(_tableData.Data
                                                      .Cast<TimeLineModelVM>()
                                                      .Where(t => t.LocalizedTypeName != null)
                                                      .Select(t => t.LocalizedTypeName)
                                                      .Distinct()
                                                      .Select(t => new MultiSelectValueViewModel<string>(t, t)));
            SearchFieldsToAdd.Add(typeSearchField);

            SearchFieldsToAdd.Add(new TextSearchField(2, "TL_Party", ResourceService.GetString("GlobalParty")));

            var directionSearchField = new TimelineDirectionSearchField(1,
                                                                 "TL_Direction",
                                                                 ResourceService.GetString("GlobalDirection"));
            // Unlike the type list, this has no null filter, so a missing localized direction
            // appears as a value.
            directionSearchField.Values.AddRange(_tableData.Data
                                                      .Cast<TimeLineModelVM>()
                                                      .Select(t => t.LocalizedDirection)
                                                      .Distinct()
                                                      .Select(t => new MultiSelectValueViewModel<string>(t, t)));
            SearchFieldsToAdd.Add(directionSearchField);

            // The base search fields are initialized after the timeline fields have been queued.
            base.InitializeSearchFields();
        }

        protected override bool FilterItem(object item)
        {
            // The base filter runs first, and rows that are not timeline entries are dropped.
            if (!base.FilterItem(item))
            {
                return false;
            }

            var timeLineModel = item as TimeLineModelVM;
            if (timeLineModel == null)
            {
                return false;
            }

            // The quick filters apply only outside advanced search. If the has and no flags are
            // both set for attachments, or both for position, every row is rejected.
            if (!IsAdvancedSearch)
            {
                bool hasAttachment = timeLineModel.Attachments != null && timeLineModel.Attachments.Count > 0;

                if (FilterHasAttachment && !hasAttachment)
                    return false;

                if (FilterNoAttachment)
                {
                    if (hasAttachment)
                        return false;
                }

                // A position counts only when the string is non-empty.
                bool hasPosition =  !String.IsNullOrEmpty(timeLineModel.Position);
                if (FilterHasPosition && !hasPosition)
                    return false;

                if (FilterNoPosition)
                {
                    if (hasPosition)
                        return false;
                }
            }

            return true;
        }

        protected override bool FilterField(ModelVM modelVm, SearchField searchField)
        {
            // TL_Type is tested before the cast, so it works for any ModelVM. Every other name
            // casts to TimeLineModelVM and throws for other types.
            if (searchField.Name == "TL_Type")
                return ((TimelineTypeSearchField)searchField).Filter(modelVm.LocalizedTypeName);

            var timelineVm = (TimeLineModelVM)modelVm;

      

            if (searchField.Name == "TL_Party")
                return timelineVm.Parties != null && timelineVm.Parties.Any(p => ((TextSearchField)searchField).Filter(p));
            
            if (searchField.Name == "TL_TimeStamp")
                return ((DateTimeSearchField)searchField).Filter(timelineVm.TimeStamp);
            
            if (searchField.Name == "TL_Direction")
                return ((TimelineDirectionSearchField)searchField).Filter(timelineVm.LocalizedDirection);
                
            if (searchField.Name == "TL_Attachments")
                return ((AttachmentsSearchField)searchField).Filter(timelineVm.Attachments == null ? null : timelineVm.Attachments.Select(a => a.Filename.Value));

            if(searchField.Name == "TL_Position")
            {
                // The position filter compares only presence, mapping an empty position to Without
                // and anything else to With.
                var searchMode = string.IsNullOrEmpty(timelineVm.Position)
                                     ? LocationsSearchMode.Without
                                     : LocationsSearchMode.With;
                return ((LocationsSearchField) searchField).Filter(searchMode);
            }

            return base.FilterField(modelVm, searchField);
        }

        protected override bool CreateConversationCommand_CanExecuted(EventArgs args)
        {
            // Conversation creation is allowed only for a ModelVM selection whose data type
            // supports the conversation view.
            var modelVm = SelectedItem as ModelVM;
            if (modelVm == null)
            {
                return false;
            }

            return IsSupportConversationView(modelVm.DataTypeName);
        }
        #endregion
    }
}
