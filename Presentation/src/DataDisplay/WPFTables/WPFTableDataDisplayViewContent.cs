/*
 * Shows a table of models, data file items, bookmarks or analytics rows in a WPF data grid,
 * choosing the grid view model from the table's element type and highlighting watch-list matches
 * on it. LoadData resolves the project, subscribes to its active watch lists and to the source
 * collection when it can raise change events, then builds the view model; LoadDataDone later
 * applies anything that arrived early. Adds and removes raised before the grid's virtual view
 * exists are buffered in two lists and replayed once it does. A search selection requested before
 * the view model exists is held and applied in LoadDataDone. Dispose removes both subscriptions
 * and disposes the view model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Threading;
using Data;
using Data.Files;
using Data.Models;
using Logic.DataContent;
using Logic.Services.Media;
using Logic.Services.Project;
using Presentation.Core;
using Presentation.ModelViewers.WpfDataGrid;
using Services.Logger;
using Services.WatchLists;
using WPFComponents.ModelPresenter;
using WPFComponents.ViewModels;
using WPFComponents.WPFGrid;
using System.Collections.Specialized;

namespace Presentation.DataDisplay.WPFTables
{
    /// <summary>
    /// this class represent a component used to display models of one type in Grid
    /// </summary>
    internal class WPFTableDataDisplayViewContent : TableViewContent<WPFTableDataDisplayController>
    {
        #region Members

        private WpfDataGridVM _dataGridVM;
        /// <summary>
        /// When false, the grid gets no watch-list highlights and watch-list changes are ignored.
        /// </summary>
        bool _setHighlighted;
        private Data.ProjectState _project;
        private WPFSearchMatch _search;

        private Stopwatch _initializeTimeSw;
        /// <summary>
        /// Buffers for source items added or removed before VirtualDataView exists; they are
        /// flushed on the next change event that finds the view, or in LoadDataDone.
        /// </summary>
        private List<object> _preLoadedAddedItems;
        private List<object> _preLoadedRemovedItems;

        /// <summary>
        /// Kept so Dispose can unsubscribe from the same collection LoadData subscribed to.
        /// </summary>
        INotifyCollectionChanged _tableItems;

        #endregion

        #region Constructors

        /// <summary>
        /// constructor
        /// </summary>
        public WPFTableDataDisplayViewContent()
            : this(true)
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        public WPFTableDataDisplayViewContent(bool setHighlighted)
        {
            _setHighlighted = setHighlighted;
            _preLoadedAddedItems = new List<object>();
            _preLoadedRemovedItems = new List<object>();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets displayer view model, The view model is used as DataContext for the wpf datagrid
        /// </summary>
        protected override object ViewModel
        {
            get { return _dataGridVM; }
        }
        #endregion

        /// <summary>
        /// Builds highlight entries by joining the project's active watch-list results with the
        /// stored watch-list entries whose value equals the result's search term, limited to watch
        /// lists whose view tags include this table's type.
        /// </summary>
        public IEnumerable<HighlightedMatch> GetWatchListMatches()
        {
            List<HighlightedMatch> matches = new List<HighlightedMatch>();
            string itemsTypeString = null;
            if (TableData.Tags != null && TableData.Tags.Any())
            {
                // A tagged table takes its type from the first tag, lowercased.
                itemsTypeString = TableData.Tags.First().ToLower();
            }
            else if (TableData.DataType == typeof (ModelVM))
            {
                //Assuming all data is the same in the IEnumerable
                for (var typeEnumerator = TableData.Data.GetEnumerator(); typeEnumerator.MoveNext();)
                {
                    itemsTypeString = ((ModelVM)typeEnumerator.Current).DataTypeName.ToLower();
                    break;
                }
            }

            if (itemsTypeString == null)
            {
                return matches;
            }

            var watchListsItems = WatchListsService.LoadFromDb();
            var items = watchListsItems.Where(l => l.SelectedViewTags.IndexOf(itemsTypeString) != -1);
            // No stored watch list covers this type, so nothing can be highlighted.
            if (items.Count() == 0)
            {
                return matches;
            }

            // Each match of a result becomes one entry per stored entry with the same value: a
            // result with term "x" and 3 matches, paired with 2 stored entries "x", gives 6
            // entries. Boolean.Parse throws if MatchCase or FindWholeWordOnly is not a boolean
            // string.
            matches.AddRange(
                _project.ActiveWatchLists.Where(d=>d!=null&&d.ResultsCount>0)
                .Select(data => new { data, id = data.WatchListId })
                    .Select(a => new { a, dbEntries = items.Where(w => w.WatchListGuid == a.id).SelectMany(i => i.Entries) })
                    .SelectMany(a => a.a.data.Results, (a, result) => new { a, result })
                    .Select(a => new { a, searchTerm = a.result.SearchTerm })
                    .SelectMany(a => from e in a.a.a.dbEntries where e.EntryValue == a.searchTerm select e, (a, dbEntry) => new { a, dbEntry })
                    .SelectMany(a => a.a.a.result.Matches,
                        (a, match) =>
                            new HighlightedMatch
                            {
                                CaseSensitive = Boolean.Parse(a.dbEntry.MatchCase),
                                ColorString = a.dbEntry.ColorString,
                                SearchString = a.a.searchTerm,
                                WholeWordOnly = Boolean.Parse(a.dbEntry.FindWholeWordOnly),
                                SearchMatch = match
                            }));

            // Tagged tables keep only matches tied to a data file field; untagged tables keep only
            // matches without one.
            if (TableData.Tags != null && TableData.Tags.Any())
            {
                return matches.Where(m => m.SearchMatch.DataFileField != null);
            }

            return matches.Where(m => m.SearchMatch.DataFileField == null);
        }

        /// <summary>
        /// select item in the grid
        /// </summary>
        /// <param name="item">Model to select</param>
        public void SetSelectedItem(Model item)
        {
            // Proceeds only when the table's type is ModelVM or one of its base types; the grid is
            // scanned linearly and the first item with the same Id is made current.
            if (!TableData.DataType.IsAssignableFrom(typeof(ModelVM)))
                return;

            foreach (ModelVM modelVM in _dataGridVM.VirtualDataView.Collection.Cast<ModelVM>())
            {
                if (modelVM.Id == item.Id)
                {
                    _dataGridVM.SetCurrentItem(modelVM, null);
                    break;
                }
            }
        }

        /// <summary>
        /// select data file item in the grid
        /// </summary>
        /// <param name="item">Data File item to select</param>
        public void SetSelectedItem(Node item)
        {
            // Proceeds only when the table's type is DataFileItem or derives from it; items are
            // compared by their node's Id.
            if (!typeof(DataFileItem).IsAssignableFrom(TableData.DataType))
                return;

            foreach (DataFileItem dataFileVM in _dataGridVM.VirtualDataView.Collection.Cast<DataFileItem>())
            {
                if (dataFileVM.Node.Id == item.Id)
                {
                    _dataGridVM.SetCurrentItem(dataFileVM, null);
                    break;
                }
            }

        }

        /// <summary>
        /// select search match in the grid
        /// </summary>
        /// <param name="searchMatch">Search match to select</param>
        public void SetSelection(WPFSearchMatch searchMatch)
        {
            // Before LoadData creates the view model the match is stored and applied in
            // LoadDataDone.
            if (_dataGridVM != null)
            {
                _dataGridVM.SetGridSelection(searchMatch);
                return;
            }

            _search = searchMatch;
        }

        protected override void LoadData(object param)
        {
            // Timed from here to LoadDataDone; the elapsed time is written to the log.
            _initializeTimeSw = Stopwatch.StartNew();
            base.LoadData(param);

            var projectGuid = TableData.ProjectGuid;
            // Falls back to the active project when no project has the table's guid.
            _project = ProjectService.Projects.FirstOrDefault(p => p.Guid == projectGuid) ?? ProjectService.ActiveProject;
            _project.ActiveWatchLists.CollectionChanged += WatchListsOnCollectionChanged;

            LazyLoadDataContent<ITableData> lasy = param as LazyLoadDataContent<ITableData>;
            if (lasy != null)
            {
                // Only lazily loaded content whose data raises change events gets live updates.
                var tableItems = lasy.Data as INotifyCollectionChanged;
                if (tableItems != null)
                {
                    _tableItems = tableItems;
                    _tableItems.CollectionChanged += SourceCollectionCollectionChanged;
                }
            }

            // Throws ArgumentException for an unsupported element type.
            _dataGridVM = CreateVM(TableData.DataType);
            _dataGridVM.Initialize(TableData);
            _dataGridVM.WatchListsResultHighlight = _setHighlighted;
            if (_setHighlighted)
            {
                _dataGridVM.HighlightedMatches = new System.Collections.ObjectModel.ObservableCollection<HighlightedMatch>(GetWatchListMatches());
            }
        }

        protected void SourceCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Changes that arrive before base.LoadData has set TableData are dropped.
            if (TableData == null)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (_dataGridVM.VirtualDataView != null)
                    {
                        // Earlier buffered items are flushed first so the grid receives them in
                        // arrival order.
                        if (_preLoadedAddedItems.Any())
                        {
                            _dataGridVM.VirtualDataView.AddRange(_preLoadedAddedItems);
                            // A fresh list empties the buffer so those items are not added again.
                            _preLoadedAddedItems = new List<object>();
                        }

                        _dataGridVM.VirtualDataView.AddRange(e.NewItems);
                    }
                    else
                    {
                        // The virtual view is not ready yet, so the items wait for a later event
                        // or LoadDataDone.
                        foreach (var item in e.NewItems) _preLoadedAddedItems.Add(item);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (_dataGridVM.VirtualDataView != null)
                    {
                        if (_preLoadedRemovedItems.Any())
                        {
                            _dataGridVM.VirtualDataView.RemoveRange(_preLoadedRemovedItems);
                            _preLoadedRemovedItems = new List<object>();
                        }

                        _dataGridVM.VirtualDataView.RemoveRange(e.OldItems);
                    }
                    else
                    {
                        foreach (var item in e.OldItems)
                        {
                            _preLoadedRemovedItems.Add(item);
                        }
                    }
                    break;
                default:
                    // Replace, Move and Reset on the source collection are not handled and raise
                    // NotSupportedException.
                    throw new NotSupportedException();
            }
        }

        protected override void LoadDataDone()
        {
            base.LoadDataDone();
            // Adds are replayed before removes, matching the order a remove normally follows its
            // add.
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

            if (!String.IsNullOrEmpty(_dataGridVM.Title))
            {
                Title = _dataGridVM.Title;
            }

            // The log line is written only when the table has at least one item; the stopwatch is
            // stopped either way.
            var dataContent = TableData.Data.GetEnumerator();
            _initializeTimeSw.Stop();
            if (dataContent.MoveNext())
            {
                // ModelVM tables are described by the first item's type name, data file tables by
                // their first tag, and other tables by an empty string.
                var type = TableData.DataType == typeof(ModelVM) ? (dataContent.Current == null ? "" : ((ModelVM)dataContent.Current).DataTypeName) : TableData.DataType == typeof(DataFileItem) ? (TableData.Tags != null ? TableData.Tags.FirstOrDefault() : "") : "";
                ServiceLog.Info("Opening {0} '{1}' (opened in {2} seconds)", Title, string.Format("{0} {1}", TableData.DataType.Name, type), _initializeTimeSw.Elapsed);
            }

            // Applies a search selection requested before the grid existed, then clears it so it
            // runs once.
            if (_search != null)
            {
                SetSelection(_search);
                _search = null;
            }
        }

        private void WatchListsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!_setHighlighted)
            {
                return;
            }

            // Add and Reset rebuild the whole highlight list; removals and other actions leave the
            // current highlights unchanged.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Reset:
                    _dataGridVM.HighlightedMatches = new System.Collections.ObjectModel.ObservableCollection<HighlightedMatch>(GetWatchListMatches());
                    break;
            }
        }

        /// <summary>
        /// Types are matched exactly except DataFileItem, which also accepts derived types; the
        /// bookmark grid is the only one given the WorkItem.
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
            if (dataType == typeof(ModelVM))
            {
                return new ModelDataGridVM();
            }
            if (typeof(DataFileItem).IsAssignableFrom(dataType))
            {
                return new DataFileDataGridVM();
            }

            if (dataType == typeof(EntityBookmark))
            {
                return new EntityBookmarkDataGridVM(WorkItem);
            }
            throw new ArgumentException(string.Format("Unsupported type '{0}'", dataType.Name));
        }

        protected override void Dispose(bool disposing)
        {
            // The IsDisposed guard keeps a second call from unsubscribing or disposing again and
            // from reaching base.Dispose twice.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (_project != null)
                    {
                        // The project outlives this view, so without this its watch-list
                        // collection would keep calling back into a disposed grid.
                        _project.ActiveWatchLists.CollectionChanged -= WatchListsOnCollectionChanged;
                    }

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
                }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Requires LoadData to have run; before that _dataGridVM is null.
        /// </summary>
        public void SetExternalFilter(Func<object, bool> filterMethod)
        {
            _dataGridVM.ExternalFilter = filterMethod;
        }

        public void RefreshFilter()
        {
            // Re-applies the filter set by SetExternalFilter, with the same requirement that
            // LoadData has run.
            _dataGridVM.RefreshFilter();
        }
    }
}
