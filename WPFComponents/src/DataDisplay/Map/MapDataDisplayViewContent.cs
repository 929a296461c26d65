/*
 * Shows a location map beside a data grid for a table's data, and highlights matches from the
 * project's active watch lists in that grid. LoadData picks the project, subscribes to watch-list
 * changes and builds the MapDataGridVM. LoadDataDone then places ImageTableView in the view's
 * table host, binds it to that same view model and applies any selection that arrived early.
 * Watch-list resets and search-result changes each rebuild the highlighted matches through
 * GetWatchListMatches, and Dispose detaches the handlers that the constructor and LoadData
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces;
using Common.Resources;
using Data;
using Data.Core;
using Data.Models;
using Infrastructure.Interfaces.Data;
using Logic.Services.Project;
using Logic.Services.WatchLists;
using Services.Configuration;
using Services.JumpService;
using Services.WatchLists;
using Utils.Search;
using WPFComponents.ConfigurationSettings.ViewModels;
using WPFComponents.Core;
using WPFComponents.Maps;
using WPFComponents.ModelPresenter;
using WPFComponents.ModelViewers.WpfDataGrid;

namespace WPFComponents.DataDisplay.Map
{
    /// <summary>
    /// view container for location map
    /// </summary>
    internal class MapDataDisplayViewContent : TableViewContent<MapDataDisplayController>
    {
        private MapDataGridVM _viewModel;
        private ProjectState _project;
        /// <summary>
        /// Holds a selection requested by SetSelection before it could be applied; LoadDataDone
        /// applies it once and clears it, and a later request overwrites an earlier one.
        /// </summary>
        private JumpTarget _targetToSelect;
        private MapDataDisplayView _mapView;

        public MapDataDisplayViewContent()
        {
            MapsService.ShowChooseMapsWindow(); // first time user has no maps choice configured, or not have maps at all
            _areOfflineMapsInstalled = ServiceManager.Get<IOfflineMapPackageService>().IsDBInstalled;
            MapsService.ShowOfflineMapsInaccessibleWindow(); // cases like, user changed maps choice, while the app was closed.
            // The configuration handler is attached only when the offline map database was
            // installed at construction; the same readonly flag decides detaching in Dispose, so
            // attach and detach stay paired even if the install state changes later.
            if (_areOfflineMapsInstalled)
            {
                ConfigurationHelper.ViewsConfiguration.PropertyChanged += ViewsConfigurationPropertyChanged;
            }
        }

        private void ViewsConfigurationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Configuration changes are ignored while this view is not activated.
            if (!IsActivated)
                return;
            MapsService.ShowOfflineMapsInaccessibleWindow();
        }


        protected override object ViewModel
        {
            get { return _viewModel; }
        }

        /// <summary>
        /// The grid with the map beside it.
        /// </summary>
        protected override FrameworkElement View
        {
            // Created on first access and reused, so LoadDataDone's cast and TableHost always
            // refer to one view instance.
            get { return _mapView ?? (_mapView = new MapDataDisplayView()); }
        }

        private readonly bool _areOfflineMapsInstalled;

        protected override void LoadData(object param)
        {
            base.LoadData(param);
            // Falls back to the active project when no loaded project has the table's ProjectGuid;
            // the handlers below and GetWatchListMatches rely on _project being set from here on.
            _project = ProjectService.Projects.FirstOrDefault(p => p.Guid == TableData.ProjectGuid) ??
                       ProjectService.ActiveProject;
            // Both subscriptions are removed in Dispose once _project has been set here.
            _project.ActiveWatchLists.CollectionChanged += WatchListsOnCollectionChanged;
            WatchListSearchService.SearchResultsChanged += RefreshHighlightedMatches;
            _viewModel = new MapDataGridVM();
            _viewModel.Initialize(TableData);
            _viewModel.HighlightedMatches = new ObservableCollection<HighlightedMatch>(GetWatchListMatches());
        }

        protected override void LoadDataDone()
        {
            // The early return keeps a view disposed before loading finished from touching its
            // released view model.
            if (IsDisposed)
                return;
            base.LoadDataDone();
            // The grid goes beside the map, with the same view model as the map.
            ((MapDataDisplayView)View).TableHost.Content = ImageTableView;
            ImageTableView.DataContext = _viewModel;
            // A selection stored while loading is applied now that the grid is bound, then cleared
            // so it is not applied again.
            if (_targetToSelect != null)
            {
                SetSelection(_targetToSelect);
                _targetToSelect = null;
            }
        }

        private void RefreshHighlightedMatches(object sender, EventArgs e)
        {
            // The whole collection is replaced rather than edited in place.
            _viewModel.HighlightedMatches = new ObservableCollection<HighlightedMatch>(GetWatchListMatches());
        }

        private IEnumerable<HighlightedMatch> GetWatchListMatches()
        {
            var result = new List<HighlightedMatch>();
            // With no active watch lists the database is not read and the result is empty.
            if (_project.ActiveWatchLists.Count == 0)
            {
                return result;
            }
            var dbItems = WatchListsService.LoadFromDb();
            // Lower-cased names of the distinct data types among the rows. A stored list is kept
            // only if one of its comma-separated SelectedViewTags equals one of these exactly, so
            // a tag matches only in lower case and with no spaces around commas.
            var typeStrings = TableData.Data.Cast<ModelVM>().GroupBy(t => t.DataTypeName).Select(g => g.Key.ToLower());
            var items = new List<WatchListItem>(dbItems.Where(l => l.SelectedViewTags.Split(',').Intersect(typeStrings).Any()));
            if (!items.Any())
            {
                return result;
            }
            // For each active watch list with results, each result is paired with every entry of
            // the stored lists sharing its WatchListGuid whose EntryValue equals the result's
            // search string, and each search match then yields one HighlightedMatch with that
            // entry's colour and options. For example, a result for "foo" with 3 matches and one
            // stored entry "foo" gives 3 highlights; two such entries give 6. bool.Parse throws if
            // MatchCase or FindWholeWordOnly is not a true/false string.
            result.AddRange(_project.ActiveWatchLists.Where(d => d != null && d.ResultsCount > 0)
                .Select(data => new { data, id = data.WatchListId }) // project watch list
                .Select(a => new { a, dbEntries = items.Where(w => w.WatchListGuid == a.id).SelectMany(i => i.Entries) })
                .SelectMany(a => a.a.data.Results, (a, result) => new { a, result })
                .Select(a => new { a, searchTerm = a.result.SearchTerm })
                .SelectMany(a => a.a.a.dbEntries.Where(e => e.EntryValue == a.searchTerm.SearchString), (a, dbEntry) => new { a, dbEntry })
                .SelectMany(a => a.a.a.result.Matches, (a, match) => new HighlightedMatch
                {
                    CaseSensitive = bool.Parse(a.dbEntry.MatchCase),
                    ColorString = a.dbEntry.ColorString,
                    SearchString = a.a.searchTerm.SearchString,
                    WholeWordOnly = bool.Parse(a.dbEntry.FindWholeWordOnly),
                    SearchMatch = match
                }));
            return result;
        }

        protected override string GetTitle()
        {
            return ResourceService.GetString("LocationMap");
        }

        protected override void Dispose(bool disposing)
        {
            // A second Dispose call does nothing.
            if (IsDisposed)
                return;

            if (disposing)
            {
                if (_viewModel != null)
                {
                    _viewModel.Dispose();
                    _viewModel = null;
                }

                if (TableData != null)
                    TableData.Dispose();
            }

            base.Dispose(disposing);
            // Handlers are removed whether or not disposing is true; _project stays null if
            // LoadData never ran, and that removal is skipped then.
            if (_project != null)
                _project.ActiveWatchLists.CollectionChanged -= WatchListsOnCollectionChanged;
            WatchListSearchService.SearchResultsChanged -= RefreshHighlightedMatches;
            if (_areOfflineMapsInstalled)
            {
                ConfigurationHelper.ViewsConfiguration.PropertyChanged -= ViewsConfigurationPropertyChanged;
            }
        }
        
        private void WatchListsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only a Reset of the active watch lists rebuilds the highlights; adds, removes and
            // replacements are ignored here.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    _viewModel.HighlightedMatches = new ObservableCollection<HighlightedMatch>(GetWatchListMatches());
                    break;
            }
        }

        public void SetSelection(JumpTarget target)
        {
            // The target is applied at once only when the view model exists and
            // _asyncLoadingCancellation is null; otherwise it waits in _targetToSelect for
            // LoadDataDone.
            if (_viewModel != null && _asyncLoadingCancellation == null)
            {
                _viewModel.SetGridSelection(target);
            }
            else
            {
                _targetToSelect = target;
            }
        }
    }
}
