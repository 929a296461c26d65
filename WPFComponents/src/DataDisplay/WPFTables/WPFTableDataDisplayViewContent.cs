/*
 * Shows a table of models, data-file items, bookmarks or analytics records in a WPF data grid and
 * keeps the grid in step with its source and with watch-list highlighting. LoadData picks the
 * project, subscribes to watch-list and source-collection events, builds a grid view model that
 * matches the table's data type, and initializes it. Source adds and removes that arrive before
 * the grid's virtual view exists are queued, then replayed in LoadDataDone. Selection requests
 * made before the grid is ready are also stored and replayed there. Dispose removes every event
 * subscription made in LoadData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Data;
using Data.Files;
using Data.Models;
using Logic;
using Logic.DataContent;
using Logic.Services;
using Logic.Services.Media;
using Logic.Services.Project;
using Logic.Services.WatchLists;
using Services.JumpService;
using Services.Logger;
using Services.WatchLists;
using Utils;
using WPFComponents;
using WPFComponents.Core;
using WPFComponents.ModelPresenter;
using WPFComponents.ModelViewers.WpfDataGrid;
using WPFComponents.WPFGrid;

namespace WPFComponents.DataDisplay.WPFTables
{
    internal class WPFTableDataDisplayViewContent : TableViewContent<WPFTableDataDisplayController>
    {
        private WpfDataGridVM _dataGridVM;
        /// <summary>
        /// When false, no highlight list is ever computed: RefreshHighlightedMatches and
        /// WatchListsOnCollectionChanged both return early.
        /// </summary>
        private bool _setHighlighted;
        private ProjectState _project;
        private WPFSearchMatch _search;
        private JumpTarget _targetToSelect;
        private Stopwatch _initializeTimeSw;
        /// <summary>
        /// Source items added before the grid's VirtualDataView exists; flushed on the next Add
        /// event or in LoadDataDone.
        /// </summary>
        private List<object> _preLoadedAddedItems;
        private List<object> _preLoadedRemovedItems;
        /// <summary>
        /// Kept only so Dispose can unsubscribe from the same collection it subscribed to in
        /// LoadData.
        /// </summary>
        private INotifyCollectionChanged _tableItems;

        /// <summary>
        /// Watch-list highlighting is on by default.
        /// </summary>
        public WPFTableDataDisplayViewContent()
            : this(true)
        {
        }

        public WPFTableDataDisplayViewContent(bool setHighlighted)
        {
            _setHighlighted = setHighlighted;
            _preLoadedAddedItems = new List<object>();
            _preLoadedRemovedItems = new List<object>();
        }

        /// <summary>
        /// Mirrors the activation state into the grid view model after the base class has updated
        /// IsActivated; does nothing before LoadData has created the view model.
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();
            if (_dataGridVM != null)
            {
                _dataGridVM.IsActivated = IsActivated;
            }
        }

        public override void OnDeselected()
        {
            base.OnDeselected();
            if (_dataGridVM != null)
            {
                _dataGridVM.IsActivated = IsActivated;
            }
        }

        /// <summary>
        /// Null until LoadData has run, and again after Dispose.
        /// </summary>
        protected override object ViewModel
        {
            get { return _dataGridVM; }
        }

        /// <summary>
        /// Finds the watch-list highlights for this table. It first works out a lowercase type
        /// string: the first tag if there are tags, "timelinemodel" for timeline data, or the first
        /// item's DataTypeName for other ModelVM tables. With no type string or no active watch
        /// lists it returns an empty list.
        /// </summary>
        public IEnumerable<HighlightedMatch> GetWatchListMatches()
        {
            var highlights = new List<HighlightedMatch>();
            var itemsTypeString = (string)null;
            if (TableData.Tags != null && TableData.Tags.Any())
            {
                itemsTypeString = TableData.Tags.First().ToLower();
            }
            else if (TableData.DataType == typeof(TimeLineModelVM))
            {
                itemsTypeString = "timelinemodel";
            }
            else if (typeof(ModelVM).IsAssignableFrom(TableData.DataType))
            {
                // Only the first item is read, so a ModelVM table with no rows gets no highlights.
                var enumerator = ((IEnumerable)TableData.Data).GetEnumerator();
                if (enumerator.MoveNext())
                {
                    itemsTypeString = ((ModelVM)enumerator.Current).DataTypeName.ToLower();
                }
            }

            if (itemsTypeString == null)
            {
                return highlights;
            }

            if (_project.ActiveWatchLists.Count == 0)
            {
                return highlights;
            }

            // SelectedViewTags is split on commas with no trimming, so "contact,call" matches the
            // type "call" but "contact, call" yields " call" and does not.
            var allWatchListItems = WatchListsService.LoadFromDb();
            var items = (List<WatchListItem>)null;
            if (itemsTypeString == "timelinemodel")
            {
                // A timeline table can mix record types, so a watch list qualifies when any of its
                // view tags equals any distinct lowercase DataTypeName in the data.
                var typeStrings = ((IEnumerable)TableData.Data).Cast<TimeLineModelVM>().GroupBy(t => t.DataTypeName)
                    .Select(g => g.Key.ToLower());
                items = new List<WatchListItem>(allWatchListItems.Where(l => l.SelectedViewTags.Split(',').Intersect(typeStrings).Any()));
            }
            else
            {
                items = new List<WatchListItem>(allWatchListItems.Where(l => l.SelectedViewTags.Split(',').Contains(itemsTypeString)));
            }
            
            if (!items.Any())
            {
                return highlights;
            }
                
            // Produces one highlight for each pairing of an active list's result, a stored entry
            // whose EntryValue equals that result's search string, and a match of that result. For
            // example, a result with 3 matches and 1 equal entry gives 3 highlights; a second
            // stored entry with the same value doubles that to 6. Lists that are null or have no
            // results are skipped. bool.Parse throws a FormatException unless MatchCase and
            // FindWholeWordOnly hold "True" or "False", in any letter case.
            highlights.AddRange(_project.ActiveWatchLists
                .Where(d => d != null && d.ResultsCount > 0)
                .Select(data => new { data, id = data.WatchListId })
                .Select(activeList => new
                {
                    activeList,
                    dbEntries = items.Where(w => w.WatchListGuid == activeList.id).SelectMany(i => i.Entries)
                })
                .SelectMany(a => a.activeList.data.Results, (a, result) => new { a, result })
                .Select(a => new { a, searchTerm = a.result.SearchTerm })
                .SelectMany(a => a.a.a.dbEntries.Where(e => e.EntryValue == a.searchTerm.SearchString), // entry that were selected on search
                    (a, dbEntry) => new { a, dbEntry })
                .SelectMany(a => a.a.a.result.Matches, (a, match) => new HighlightedMatch
                {
                    CaseSensitive = bool.Parse(a.dbEntry.MatchCase),
                    ColorString = a.dbEntry.ColorString,
                    SearchString = a.a.searchTerm.SearchString,
                    WholeWordOnly = bool.Parse(a.dbEntry.FindWholeWordOnly),
                    SearchMatch = match
                }
                    ));

            // Tagged tables keep only matches tied to a data-file field; all other tables keep
            // only matches that have none.
            if (TableData.Tags != null && TableData.Tags.Any())
            {
                return highlights.Where(m => m.SearchMatch.DataFileField != null);
            }

            return highlights.Where(m => m.SearchMatch.DataFileField == null);
        }

        public void SetSelectedItem(Model item)
        {
            // This checks that the table's type is ModelVM or a type derived from it. For other
            // tables nothing is selected.
            if (!typeof(ModelVM).IsAssignableFrom(TableData.DataType))
            {
                return;
            }

            // Linear scan that selects the first row with the same Id. Every element is cast to
            // ModelVM, and nothing is selected if no Id matches.
            foreach (ModelVM modelVM in (IEnumerable)_dataGridVM.VirtualDataView.Collection)
            {
                if (modelVM.Id == item.Id)
                {
                    _dataGridVM.SetCurrentItem(modelVM, null);
                    break;
                }
            }
        }

        /// <summary>
        /// Same as the Model overload, but for data-file tables: it compares the Id of each row's
        /// Node with the given node's Id.
        /// </summary>
        public void SetSelectedItem(Node item)
        {
            if (!typeof(DataFileItem).IsAssignableFrom(TableData.DataType))
            {
                return;
            }

            foreach (DataFileItem dataFileItem in (IEnumerable)_dataGridVM.VirtualDataView.Collection)
            {
                if (dataFileItem.Node.Id == item.Id)
                {
                    _dataGridVM.SetCurrentItem(dataFileItem, null);
                    break;
                }
            }
        }

        /// <summary>
        /// The selection is applied at once only when the grid view model exists and
        /// _asyncLoadingCancellation is null. Otherwise it is stored and LoadDataDone applies it.
        /// </summary>
        public void SetSelection(JumpTarget target)
        {
            if (_dataGridVM != null && _asyncLoadingCancellation == null)
            {
                _dataGridVM.SetGridSelection(target);
            }
            else
            {
                _targetToSelect = target;
            }
        }

        /// <summary>
        /// Works like the JumpTarget overload. A stored search match is replayed in LoadDataDone
        /// with forceClearFilter set to false, whatever value was passed here.
        /// </summary>
        public void SetSelection(WPFSearchMatch searchMatch, bool forceClearFilter)
        {
            if (_dataGridVM != null && _asyncLoadingCancellation == null)
            {
                _dataGridVM.SetGridSelection(searchMatch, forceClearFilter);
            }
            else
            {
                _search = searchMatch;
            }
        }

        /// <summary>
        /// The stopwatch started here is stopped in LoadDataDone and reported in its log line.
        /// </summary>
        protected override void LoadData(object param)
        {
            _initializeTimeSw = Stopwatch.StartNew();
            base.LoadData(param);
            WatchListSearchService.SearchResultsChanged += RefreshHighlightedMatches;
            // Uses the project whose Guid matches the table's ProjectGuid and falls back to the
            // active project.
            _project = ProjectService.Projects.FirstOrDefault(p => p.Guid == TableData.ProjectGuid) ?? ProjectService.ActiveProject;
            _project.ActiveWatchLists.CollectionChanged += WatchListsOnCollectionChanged;
            // Source-collection changes are followed only when the content is lazily loaded and
            // its data raises CollectionChanged.
            var lazyDataContent = param as LazyLoadDataContent<ITableData>;
            if (lazyDataContent != null)
            {
                var collectionChanged = lazyDataContent.Data as INotifyCollectionChanged;
                if (collectionChanged != null)
                {
                    _tableItems = collectionChanged;
                    _tableItems.CollectionChanged += SourceCollectionCollectionChanged;
                }
            }

            _dataGridVM = CreateVM(TableData.DataType);
            _dataGridVM.IsActivated = IsActivated;
            // RefreshHighlightedMatches dereferences _dataGridVM, so it must run after CreateVM.
            // The highlights are set before Initialize receives the table data.
            RefreshHighlightedMatches(null, null);
            _dataGridVM.Initialize(TableData);
            _dataGridVM.WatchListsResultHighlight = _setHighlighted;
        }

        /// <summary>
        /// Handles SearchResultsChanged and is also called directly from LoadData. It replaces the
        /// whole highlight collection rather than patching it.
        /// </summary>
        private void RefreshHighlightedMatches(object sender, EventArgs e)
        {
            if (_setHighlighted)
            {
                _dataGridVM.HighlightedMatches = new System.Collections.ObjectModel.ObservableCollection<HighlightedMatch>(GetWatchListMatches());
            }
        }

        /// <summary>
        /// Forwards Add and Remove to the grid's virtual view. While that view does not exist yet,
        /// the items are queued. Any other action, including Reset, throws NotSupportedException.
        /// Nothing happens once TableData is null.
        /// </summary>
        protected void SourceCollectionCollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs e)
        {
            if (TableData == null)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (_dataGridVM != null && _dataGridVM.VirtualDataView != null)
                    {
                        // Queued adds are flushed first so that earlier items reach the view
                        // before this event's items.
                        if (_preLoadedAddedItems.Any())
                        {
                            _dataGridVM.VirtualDataView.AddRange(_preLoadedAddedItems);
                            _preLoadedAddedItems = new List<object>();
                        }

                        _dataGridVM.VirtualDataView.AddRange(e.NewItems);
                        break;
                    }

                    foreach (object newItem in (IEnumerable)e.NewItems)
                    {
                        _preLoadedAddedItems.Add(newItem);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removals follow the same scheme as adds, using their own queue.
                    if (_dataGridVM != null && _dataGridVM.VirtualDataView != null)
                    {
                        if (_preLoadedRemovedItems.Any())
                        {
                            _dataGridVM.VirtualDataView.RemoveRange(_preLoadedRemovedItems);
                            _preLoadedRemovedItems = new List<object>();
                        }

                        _dataGridVM.VirtualDataView.RemoveRange(e.OldItems);
                        break;
                    }

                    foreach (object oldItem in (IEnumerable)e.OldItems)
                    {
                        _preLoadedRemovedItems.Add(oldItem);
                    }

                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Returns at once if the content was already disposed, because Dispose has cleared
        /// _dataGridVM.
        /// </summary>
        protected override void LoadDataDone()
        {
            if (IsDisposed)
            {
                return;
            }

            base.LoadDataDone();
            // Queued adds are replayed before queued removes, so an item that was both added and
            // removed during loading ends up removed.
            if (_preLoadedAddedItems.Any())
            {
                _dataGridVM.VirtualDataView.AddRange(_preLoadedAddedItems);
                _preLoadedAddedItems = new List<object>();
            }
            if (_preLoadedRemovedItems.Any())
            {
                _dataGridVM.VirtualDataView.RemoveRange(_preLoadedRemovedItems);
                _preLoadedRemovedItems = new List<object>();
            }
            // The grid's title replaces this content's title only when the title is not empty.
            if (!string.IsNullOrEmpty(_dataGridVM.Title))
            {
                Title = _dataGridVM.Title;
            }
            var enumerator = ((IEnumerable)TableData.Data).GetEnumerator();
            _initializeTimeSw.Stop();
            // A line is logged only when the table has at least one item. The text after the type
            // name is the first item's DataTypeName for exact ModelVM tables, the first tag for
            // exact DataFileItem tables, and empty for all other types.
            if (enumerator.MoveNext())
            {
                var name = ((MemberInfo)TableData.DataType).Name;
                var obj = TableData.DataType == typeof(ModelVM) ? enumerator.Current == null ? "" : ((ModelVM)enumerator.Current).DataTypeName : TableData.DataType == typeof(DataFileItem) ? TableData.Tags != null ? TableData.Tags.FirstOrDefault() : "" : "";
                var message = string.Format("{0} {1}", name, obj);
                ServiceLog.Info("Opening {0} '{1}' (opened in {2} seconds)", Title, message, _initializeTimeSw.Elapsed);
            }

            // A stored search match takes precedence over a stored jump target. When both were
            // stored, only the search is applied and the target stays set.
            if (_search != null)
            {
                SetSelection(_search, false);
                _search = null;
            }
            else if (_targetToSelect != null)
            {
                SetSelection(_targetToSelect);
                _targetToSelect = null;
            }
        }

        /// <summary>
        /// Recomputes all highlights only on a Reset of the active watch lists; Add, Remove and
        /// other actions are ignored.
        /// </summary>
        private void WatchListsOnCollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs e)
        {
            if (!_setHighlighted)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    _dataGridVM.HighlightedMatches = new System.Collections.ObjectModel.ObservableCollection<HighlightedMatch>(GetWatchListMatches());
                    break;
            }
        }

        /// <summary>
        /// Picks a grid view model by exact type match, except data-file tables, which accept any
        /// type derived from DataFileItem. A type derived from ModelVM that is not listed here is
        /// not matched by the ModelVM check and causes an ArgumentException.
        /// </summary>
        private WpfDataGridVM CreateVM(Type dataType)
        {
            if (dataType == typeof(AnalyticsActivityModelVM))
            {
                return new AnalyticsDataGridVM();
            }

            if (dataType == typeof(AnalyticsActivityPhoneModelVM))
            {
                return new AnalyticsPhoneDataGridVM();
            }

            if (dataType == typeof(AnalyticsActivityEmailModelVM))
            {
                return new AnalyticsEmailDataGridVM();
            }

            if (dataType == typeof(AnalyticsActivityOtherModelVM))
            {
                return new AnalyticsOtherDataGridVM();
            }
            
            if (dataType == typeof(TimeLineModelVM))
            {
                return new TimelineDataGridVM();
            }
            
            if (dataType == typeof(LocationModelVM))
            {
                return new LocationsDataGridVM();
            }

		    if (dataType == typeof(ModelVM)) {
		        return new ModelDataGridVM();
		    }

		    if (typeof(DataFileItem).IsAssignableFrom(dataType)) {
                return new DataFileDataGridVM();
            }
					
			if (dataType == typeof(EntityBookmark)) {
                // The bookmark grid receives the project chosen in LoadData, so CreateVM must run
                // after _project is set.
                return new EntityBookmarkDataGridVM(WorkItem, _project);
            }

			throw new ArgumentException(string.Format("Unsupported type '{0}'", dataType.Name));
		}

		/// <summary>
		/// The IsDisposed guard means a second call does nothing. When disposing, it removes the
		/// source, watch-list and search-results subscriptions made in LoadData and disposes the
		/// grid view model.
		/// </summary>
		protected override void Dispose(bool disposing)
	    {
			if ( IsDisposed )
			    return;

			if ( disposing ) {
                if (_tableItems != null)
                {
                    _tableItems.CollectionChanged -= SourceCollectionCollectionChanged;
                    _tableItems = null;
                }
                if (_dataGridVM != null)
				{
					_dataGridVM.Dispose();
					_dataGridVM = null;
				}
				_project.ActiveWatchLists.CollectionChanged -= WatchListsOnCollectionChanged;
				_project = null;
				WatchListSearchService.SearchResultsChanged -= RefreshHighlightedMatches;
			}

            base.Dispose(disposing);
	    }

        /// <summary>
        /// Requires LoadData to have created the grid view model; the filter is stored on it, and
        /// RefreshFilter reapplies it.
        /// </summary>
        public void SetExternalFilter(Func<object, bool> filterMethod)
        {
            _dataGridVM.ExternalFilter = filterMethod;
        }

        public void RefreshFilter()
        {
            _dataGridVM.RefreshFilter();
        }

        /// <summary>
        /// While the grid is not ready, this reports Success because SetSelection would store the
        /// target and apply it after loading.
        /// </summary>
        public TryJumpResultArgs CanSetSelection(JumpTarget target)
        {
            if (_dataGridVM != null && _asyncLoadingCancellation == null)
            {
                return _dataGridVM.CanSetGridSelection(target);
            }

            return new TryJumpResultArgs(TryJumpResult.Success);
        }

        public TryJumpResultArgs CanSetSelection(WPFSearchMatch searchMatch)
        {
            if (_dataGridVM != null && _asyncLoadingCancellation == null)
            {
                return _dataGridVM.CanSetGridSelection(searchMatch);
            }

            return new TryJumpResultArgs(TryJumpResult.Success);
        }
    }
}
