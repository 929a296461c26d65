/*
 * View model for a timeline grid of TimeLineModelVM items, built on ModelDataGridVM. It groups
 * rows by calendar day, sorts by TL_TimeStamp, and adds timeline-specific search fields and
 * filters. Sorting goes into VirtualDataView's sort descriptions, while UpdateSortManager and
 * GetSortFromManager store and read sort choices through SortManager for the project. Initialize
 * runs after the base setup and picks a starting selection that skips the leading group marker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Common.Resources;
using Logic.Services.Project;
using WPFComponents.DataVirtualization;
using WPFComponents.ImageTable.AdvancedSearch;
using WPFComponents.ModelPresenter;
using WPFComponents.WPFGrid;

namespace Presentation.ModelViewers.WpfDataGrid
{
    public class TimelineDataGridVM : ModelDataGridVM
    {
        private bool _isGroupBy;
        private bool _showTimeLineToolbar;

        /// <summary>
        /// _isGroupBy is set on the field rather than through the setter, so no group description
        /// is added and no change is announced here. The day grouping is added by SetFirstTimeSort
        /// instead.
        /// </summary>
        public TimelineDataGridVM()
        {
            ShowRightPaneButton = true;
            ShowCreateConversationButton = false;
            _isGroupBy = true;
            ShowTimeLineToolbar = true;
            ShowBookmarkButtons = false;
        }

        public bool IsGroupBy
        {
            get { return _isGroupBy; }
            set
            {
                // Toggling adds or clears the day grouping before notifying listeners. Turning it
                // off clears every group description on the view, not only the day grouping.
                if (_isGroupBy != value)
                {
                    _isGroupBy = value;
                    RefreshGroupBy();
                    OnPropertyChanged("IsGroupBy");
                }
            }
        }
        public bool ShowTimeLineToolbar
        {
            get { return _showTimeLineToolbar; }
            set
            {
                if (_showTimeLineToolbar != value)
                {
                    _showTimeLineToolbar = value;
                    OnPropertyChanged("ShowTimeLineToolbar");
                }
            }
        }

        /// <summary>
        /// With an empty collection, no row is selected.
        /// </summary>
        public override void Initialize(object param)
        {
            base.Initialize(param);
            if (VirtualDataView.Collection.Count == 0)
            {
                ModelItemsProvider.SetIndexes();
                return;
            }
            var current = VirtualDataView.Collection[0];
            // move the selected item to be one further
            // in timeline, the first item is a group marker
            if (typeof(GroupItem).IsAssignableFrom(current.GetType()))
            {
                // When the group marker is the only item, nothing is selected and no current item
                // is set.
                if (VirtualDataView.Collection.Count > 1)
                {
                    current = VirtualDataView.Collection[1];
                    SetCurrentItem(current);
                    SelectedItems.Add(current);
                }
            }
            else
            {
                // Without a leading group marker the first row is selected but, unlike in the
                // grouped case, it is not made the current item.
                SelectedItems.Add(current);
            }
            ModelItemsProvider.SetIndexes();
        }

        protected override ISelectableItemsProvider GetItemsProvider()
        {
            // Items come from a new list built from the table data, and this class supplies the
            // sorting, filtering and group key; groups start expanded.
            var timelineItems = new ModelDataProvider(_tableData.Data.Cast<object>().ToList(), SortHandler, FilterItem, GetGroupValue);
            timelineItems.GroupsOpenByDefault = true;
            return timelineItems;
        }

        /// <summary>
        /// Groups by calendar day and drops the time of day, so entries at 08:15 and 23:40 with the
        /// same offset-local date share one key. The cast throws for items that are not
        /// TimeLineModelVM.
        /// </summary>
        protected virtual object GetGroupValue(string propertyName, object item)
        {
            var timelineModelVm = (TimeLineModelVM)item;
            DateTimeOffset timestamp = timelineModelVm.TimeStamp;
            return new DateTime(timestamp.Year, timelineModelVm.TimeStamp.Month, timestamp.Day);
        }

        protected override void SetFirstTimeSort()
        {
            Stopwatch fullTime = Stopwatch.StartNew();
            Stopwatch groupingtime = Stopwatch.StartNew();
            // The day grouping is added first, then the ascending timestamp sort.
            // CurrentCustomSort is kept in step with the view's sort descriptions.
            VirtualDataView.GroupDescriptions.Add(new GroupItemDescription("GroupingTimeStamp"));
            groupingtime.Stop();
            using (VirtualDataView.DeferRefresh())
            {
                CurrentCustomSort.Column = "TL_TimeStamp";
                CurrentCustomSort.Direction = System.ComponentModel.ListSortDirection.Ascending;
                VirtualDataView.SortDescriptions.Add(new System.ComponentModel.SortDescription("TL_TimeStamp", System.ComponentModel.ListSortDirection.Ascending));
            }
            fullTime.Stop();
        }

        protected override Type GetFieldType(string name)
        {
            // Timeline-only fields get their own search types: free text for the description and a
            // date/time search for the timestamp.
            if (name == "TL_Description")
            {
                return typeof(TextSearchField);
            }
            if (name == "TL_TimeStamp")
            {
                return typeof(DateTimeSearchField);
            }
            return base.GetFieldType(name);
        }

        protected override void Sort(GridSortEventArgs args)
        {
            // The event is marked handled even when VirtualDataView is null and nothing is sorted.
            args.Handled = true;
            var sw = Stopwatch.StartNew();
            if (VirtualDataView != null)
            {
                using (VirtualDataView.DeferRefresh())
                {
                    // ReplaceExisting makes this field the only sort key; otherwise it is appended
                    // after the keys already present. Both changes are applied in one refresh when
                    // the deferred block ends.
                    if (args.ReplaceExisting)
                    {
                        VirtualDataView.SortDescriptions.Clear();
                        VirtualDataView.SortDescriptions.Add(new System.ComponentModel.SortDescription(args.FieldName, args.Direction));
                    }
                    else
                    {
                        VirtualDataView.SortDescriptions.Add(new System.ComponentModel.SortDescription(args.FieldName, args.Direction));
                    }
                    CurrentCustomSort.Column = args.FieldName;
                    CurrentCustomSort.Direction = args.Direction;
                }
            }
            sw.Stop();
        }

        private void RefreshGroupBy()
        {
            if (IsGroupBy)
            {
                VirtualDataView.GroupDescriptions.Add(new GroupItemDescription("GroupingTimeStamp"));
            }
            else
            {
                VirtualDataView.GroupDescriptions.Clear();
            }
        }

        protected override List<Logic.Services.Reports.SortTableViewDescription> GetSortFromManager()
        {
            // Reads the sort stored for TimeLineModelVM under the active project, with no category
            // or tag.
            return Logic.Services.Reports.SortManager.GetSortDescriptions(ProjectService.ActiveProject.Guid, typeof (TimeLineModelVM), null, null);
        }
        protected override void UpdateSortManager(GridSortEventArgs args)
        {
            // The tag is the first entry of Tags when Tags is set (null if it is empty), otherwise
            // the category's PropertyName, otherwise null.
            string selectedTag = _tableData.Tags == null ? (_tableData.Category == null ? null : _tableData.Category.PropertyName) : _tableData.Tags.FirstOrDefault();
            string selectedCategory = _tableData.Category == null ? null : _tableData.Category.CategoryCaption;
            // The stored description for this field, category and tag is removed before the new
            // direction is added.
            Logic.Services.Reports.SortManager.RemoveSortDescription(ProjectGuid, typeof(TimeLineModelVM), args.FieldName, selectedCategory, selectedTag);
            Logic.Services.Reports.SortManager.AddSortDescription(ProjectGuid, typeof(TimeLineModelVM), args.FieldName, args.Direction.ToString(), selectedCategory, selectedTag);
        }

        protected override void InitializeSearchFields()
        {
            // The type filter offers each distinct non-null localized type name found in the data
            // as a selectable value. Both timeline fields are queued before the base class adds
            // its own.
            var timelineType = new TimelineTypeSearchField(1, "TL_Type", ResourceService.GetString("GlobalType"));
            timelineType.Values.AddRange(from t in _tableData.Data.Cast<TimeLineModelVM>().Where(t => t.LocalizedTypeName != null).Select(t => t.LocalizedTypeName).Distinct()
                                         select new MultiSelectValueViewModel<string>(t, t));
            SearchFieldsToAdd.Add(timelineType);
            SearchFieldsToAdd.Add(new TextSearchField(2, "TL_Party", ResourceService.GetString("GlobalParty")));
            base.InitializeSearchFields();
        }

        protected override bool FilterField(ModelVM modelVm, SearchField searchField)
        {
            // TL_Type reads LocalizedTypeName from the plain ModelVM. The fields below need the
            // cast to TimeLineModelVM, which throws for other view model types.
            if (searchField.Name == "TL_Type")
            {
                return ((TimelineTypeSearchField)searchField).Filter(modelVm.LocalizedTypeName);
            }
            var timelineModelVm = (TimeLineModelVM)modelVm;
            if (searchField.Name == "TL_Party")
            {
                // A row with no parties never matches a party search; otherwise one matching party
                // is enough.
                return timelineModelVm.Parties == null ? false : timelineModelVm.Parties.Any(p => ((TextSearchField)searchField).Filter(p));
            }
            if (searchField.Name == "TL_TimeStamp")
            {
                return ((DateTimeSearchField)searchField).Filter(timelineModelVm.TimeStamp);
            }
            return base.FilterField(modelVm, searchField);
        }

        protected override bool CreateConversationCommand_CanExecuted(EventArgs args)
        {
            var sm = SelectedItem as ModelVM;
            // The command is enabled only when the selected item is a ModelVM whose data type
            // supports the conversation view.
            return sm != null && IsSupportConversationView(sm.DataTypeName);
        }
    }
}
