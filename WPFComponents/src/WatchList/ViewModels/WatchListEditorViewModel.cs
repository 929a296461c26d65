/*
 * Backs a WPF editor for watch lists. It loads the lists through WatchListsLoader, shows them
 * through a search-filtered default view next to the loaded projects, and exposes each user action
 * as a freshly built ActionCommand. Every list that enters WatchLists, whether loaded, imported or
 * created, is wired to DeleteOne and OnWatchListChanged, and those handlers drive removal and
 * IsDirty notifications. Removed lists wait in _deletedWatchLists until Save, which saves the
 * remaining lists and then deletes and deactivates the removed ones. Project load and close events
 * keep ProjectsToSelect in step, and Dispose detaches them. RunSelectedWatchLists pairs the
 * selected lists with the project checkboxes to activate or deactivate search data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using Common.Resources;
using Data;
using Infrastructure.Events.Project;
using Logic.Services.Project;
using Logic.Services.WatchLists;
using Services.Logger;
using Services.Messages;
using Services.Trace;
using WPFComponents.Utils.MVVM;
using WPFComponents.WatchList.Utils;

namespace WPFComponents.WatchList.ViewModels
{
    public class WatchListEditorViewModel : IWatchListEditorViewModel, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Lists removed in the editor but not yet deleted from storage. Save deletes them,
        /// skipping any whose Id is in WatchLists again, for example after being removed and then
        /// re-imported.
        /// </summary>
        private readonly List<WatchListViewModel> _deletedWatchLists = new List<WatchListViewModel>();

        /// <summary>
        /// Set when WatchLists gains or loses items after construction. Combined with each list's
        /// own IsDirty it forms the editor's IsDirty, and only ResetIsDirty clears it.
        /// </summary>
        private bool _listsColectionChanged;

        /// <summary>
        /// False while the constructor runs, so IsDirty reports false and ListsCollectionChanged
        /// ignores changes until loading is complete.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Null or empty lets every list through FilterWatchlist.
        /// </summary>
        private string _searchFilter;

        private ObservableCollection<SelectedProjectViewModel> _projectsToSelect;

        private ObservableCollection<WatchListViewModel> _watchLists;

        private WatchListViewModel _currentWatchList;

        /// <summary>
        /// Holds whatever the view binds as its multi-selection. ActivateSelected casts every item
        /// to WatchListViewModel.
        /// </summary>
        private IEnumerable _selectedWatchLists;

        /// <summary>
        /// LoadLists runs before FillProjectList, and _isInitialized is set last so that the
        /// initial loading never counts as an unsaved change.
        /// </summary>
        public WatchListEditorViewModel()
        {
            LoadLists();

            FillProjectList();

            _isInitialized = true;
        }

        /// <summary>
        /// With no projects open it returns before subscribing. ProjectsToSelect then stays null,
        /// and this instance does not handle later project load or close events.
        /// </summary>
        private void FillProjectList()
        {
            if (ProjectService.ProjectsCount == 0)
                return;

            ProjectsToSelect = new ObservableCollection<SelectedProjectViewModel>();

            foreach (var projectState in ProjectService.LoadedProjects)
            {
                ProjectsToSelect.Add(new SelectedProjectViewModel(projectState));
            }

            // Both handlers are detached again in Dispose.
            ProjectService.ProjectClosing += OnProjectClosing;
            ProjectService.ProjectLoaded += OnProjectLoading;
        }

        /// <summary>
        /// The collection may still be null here, so it is created on first use. Each newly loaded
        /// project is appended at the end.
        /// </summary>
        private void OnProjectLoading(object sender, ProjectEventArgs e)
        {
            if (ProjectsToSelect == null)
            {
                ProjectsToSelect = new ObservableCollection<SelectedProjectViewModel>();
            }

            ProjectsToSelect.Add(new SelectedProjectViewModel(e.ProjectState));
        }

        private void OnProjectClosing(object sender, ProjectEventArgs e)
        {
            if (ProjectsToSelect == null)
                return;

            // Pairs each entry with its position so that the first entry whose Guid matches the
            // closing project can be removed by index. When nothing matches, the collection is
            // left as it is.
            var found =
                ProjectsToSelect.Select((item, index) => new { item, index })
                    .Where(p => p.item.Guid == e.ProjectState.Guid)
                    .FirstOrDefault();

            if (found != null)
            {
                int index = found.index;
                ProjectsToSelect.RemoveAt(index);
            }
        }

        public string SearchFilter
        {
            get { return _searchFilter; }
            // Refreshing the default view makes FilterWatchlist run again over every item with the
            // new text. The refresh is skipped before WatchLists exists.
            set
            {
                _searchFilter = value;
                if (_watchLists != null)
                    CollectionViewSource.GetDefaultView(_watchLists).Refresh();
                OnPropertyChanged("SearchFilter");
            }
        }

        public ObservableCollection<SelectedProjectViewModel> ProjectsToSelect
        {
            get { return _projectsToSelect; }
            set
            {
                _projectsToSelect = value;
                OnPropertyChanged("ProjectsToSelect");
            }
        }

        public ObservableCollection<WatchListViewModel> WatchLists
        {
            get { return _watchLists; }
            set
            {
                _watchLists = value;
                OnPropertyChanged("WatchLists");
            }
        }

        public WatchListViewModel CurrentWatchList
        {
            get { return _currentWatchList; }
            set
            {
                // Setting the same instance again raises no change notification.
                if (ReferenceEquals(_currentWatchList, value))
                    return;
                _currentWatchList = value;
                OnPropertyChanged("CurrentWatchList");
            }
        }

        public IEnumerable SelectedWatchLists
        {
            get { return _selectedWatchLists; }
            set
            {
                _selectedWatchLists = value;
                OnPropertyChanged("SelectedWatchLists");
            }
        }

        /// <summary>
        /// Attached by LoadLists only after the initial lists are added. Any add or remove after
        /// construction marks the editor dirty.
        /// </summary>
        private void ListsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_isInitialized)
            {
                _listsColectionChanged = true;
                OnPropertyChanged("IsDirty");
            }
        }

        /// <summary>
        /// Example: with no items added or removed and one list whose IsDirty is true, the result
        /// is true. Before construction finishes, the result is always false.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if (!_isInitialized)
                    return false;
                return
                    _listsColectionChanged ||
                    _watchLists.Where(w => w.IsDirty).Count() > 0;
            }
        }

        public bool HasEmptyNameWatchLists
        {
            get
            {
                return WatchLists.Where(w => w.HasEmptyName).Count() > 0;
            }
        }

        /// <summary>
        /// Each read of a command property builds a new ActionCommand. This one is enabled by
        /// CanRefreshProjects.
        /// </summary>
        public ICommand RefreshProjectsCommand
        {
            get
            {
                return new ActionCommand(RefreshProjects, CanRefreshProjects);
            }

        }
        /// <summary>
        /// Requires both collections to exist and to hold at least one item.
        /// </summary>
        private bool CanRefreshProjects()
        {
            return ProjectsToSelect != null && WatchLists != null && ProjectsToSelect.Any() && WatchLists.Any();
        }

        /// <summary>
        /// Sets each project's checkbox to whether that project's ActiveWatchLists contains the one
        /// selected list. Example: one selected list with Id X and a project whose ActiveWatchLists
        /// holds X makes that project selected. With zero or several selected lists, every checkbox
        /// is left unchanged.
        /// </summary>
        private void RefreshProjects()
        {
            if (ProjectsToSelect == null)
                return;

            foreach (SelectedProjectViewModel project in ProjectsToSelect)
            {
                // The query is lazy, so the selection is evaluated again for each project.
                var watchLists = WatchLists.Where(w => w.IsSelected);
                if (watchLists.Count() == 1)
                {
                    WatchListViewModel watchList = watchLists.First();

                    project.IsSelected = project.Project.ActiveWatchLists.Any(w => w.WatchListId == watchList.Id);
                }
            }
        }

        public ICommand SaveCommand
        {
            get { return new ActionCommand(SaveLists, SaveCanExecute); }
        }

        public ICommand DeleteCommand
        {
            // Delete acts on the lists flagged IsSelected. This guard only checks that a current
            // list exists.
            get { return new ActionCommand((Delete), () => CurrentWatchList != null); }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new ActionCommand((Cancel), () => true);
            }
        }

        public ICommand SaveAndCancelCommand
        {
            get { return new ActionCommand((SaveAndCancel), () => true); }
        }

        public ICommand ImportCommand
        {
            get
            {
                return new ActionCommand((Import), () => true);
            }
        }

        public ICommand ExportCommand
        {
            get
            {
                return new ActionCommand((Export), () => true);
            }
        }

        public ICommand AddWatchListCommand
        {
            get
            {
                // Built without a can-execute delegate.
                return new ActionCommand((AddNewWatchList));
            }
        }

        public ICommand ClearSelectionCommand
        {
            get
            {
                return new ActionCommand(ClearSelection, () => true);
            }
        }

        public ICommand ActivateSelectedCommand
        {
            get
            {
                return new ActionCommand(ActivateSelected, () => SelectedWatchLists != null);
            }
        }

        public ICommand RunSelectedCommand
        {
            get
            {
                return new ActionCommand(RunSelectedWatchLists, RunSelectedCanExecute);
            }
        }

        public event EventHandler CloseEvent;

        /// <summary>
        /// A rename checks again whether CurrentWatchList's name is unique; it does not check the
        /// sender's name. Every property change re-raises IsDirty so that bindings to it update.
        /// </summary>
        private void OnWatchListChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
                CheckWatchListUniqueName();
            OnPropertyChanged("IsDirty");
        }

        /// <summary>
        /// Clears each list's dirty state and the collection flag, so IsDirty reads false
        /// afterwards.
        /// </summary>
        public void ResetIsDirty()
        {
            foreach (WatchListViewModel item in WatchLists)
                item.ResetIsDirty();

            _listsColectionChanged = false;
            OnPropertyChanged("IsDirty");
        }

        /// <summary>
        /// The count includes the current list itself, so exactly 1 means the name is unique.
        /// Example: with names A, B and A and the current list named A, the count is 2 and
        /// IsNameUnique becomes false.
        /// </summary>
        public void CheckWatchListUniqueName()
        {
            CurrentWatchList.IsNameUnique = WatchLists.Count(i => i.Name == CurrentWatchList.Name) == 1;
        }

        /// <summary>
        /// Each loaded list is wired to DeleteOne and OnWatchListChanged before it is added.
        /// CollectionChanged is hooked afterwards, so these initial adds do not mark the editor
        /// dirty.
        /// </summary>
        private void LoadLists()
        {
            WatchLists = new ObservableCollection<WatchListViewModel>();

            IEnumerable<WatchListViewModel> lists = WatchListsLoader.LoadWatchLists();

            foreach (WatchListViewModel list in lists)
            {
                list.RemoveListEvent += DeleteOne;
                list.PropertyChanged += OnWatchListChanged;
                WatchLists.Add(list);
            }

            _listsColectionChanged = false;
            _watchLists.CollectionChanged += ListsCollectionChanged;

            // Installs the filter on the shared default view, which the SearchFilter setter
            // refreshes.
            CollectionViewSource.GetDefaultView(WatchLists).Filter = FilterWatchlist;
            // The first list becomes current; with no lists loaded, CurrentWatchList stays null.
            if (WatchLists.Count() > 0)
            {
                CurrentWatchList = WatchLists.FirstOrDefault();
            }
        }

        /// <summary>
        /// Case-insensitive substring match on Name. Example: the filter "abc" keeps a list named
        /// "My ABC list". When the current list is hidden while it is selected, its IsSelected is
        /// cleared.
        /// </summary>
        private bool FilterWatchlist(object obj)
        {
            var wl = obj as WatchListViewModel;
            if (wl == null)
                return false;
            bool result = string.IsNullOrEmpty(SearchFilter) || wl.Name.IndexOf(SearchFilter, StringComparison.InvariantCultureIgnoreCase) >= 0;
            if (!result)
            {
                if (wl.Id == CurrentWatchList.Id && wl.IsSelected)
                    CurrentWatchList.IsSelected = false;
            }
            return result;
        }

        private bool SaveCanExecute()
        {
            return IsDirty;
        }

        /// <summary>
        /// Each call to GetNewName sees the names assigned so far, so two unnamed lists get two
        /// different names.
        /// </summary>
        public void SetDefaultNames()
        {
            foreach (WatchListViewModel list in WatchLists)
            {
                if (list.HasEmptyName)
                    list.Name = GetNewName();
            }
        }

        /// <summary>
        /// The project list must exist as well as at least one selected watch list.
        /// </summary>
        private bool RunSelectedCanExecute()
        {
            if (WatchLists != null && ProjectsToSelect != null)
                return WatchLists.Count(l => l.IsSelected) > 0;
            return false;
        }

        /// <summary>
        /// Asks for confirmation first; any answer other than Yes leaves everything unchanged.
        /// </summary>
        private void Delete()
        {
            if (MessageService.Show(
                ResourceService.GetString("WatchListEditorRemoveListWarning"),
                ResourceService.GetString("WatchListEditorRemoveWatchList"),
                MessageInput.YesNo,
                MessageType.Warning) !=
                MessageResponse.Yes)
            {
                return;
            }

            // Collects the indexes of the selected lists and sorts them in descending order.
            // Removing from the end first keeps the remaining indexes valid. Example: lists
            // selected at 1 and 3 are removed as 3, then 1.
            var selectedIndexs =
            WatchLists.Select((l, i) => new { list = l, index = i })
                .Where(l => l.list.IsSelected)
                .Select(n => n.index).ToList();

            selectedIndexs.Sort((i1, i2) => i2.CompareTo(i1));
            foreach (int selectedIndex in selectedIndexs)
            {
                // The list stays in storage until Save. Each RemoveAt raises CollectionChanged and
                // so marks the editor dirty.
                _deletedWatchLists.Add(WatchLists[selectedIndex]);
                WatchLists.RemoveAt(selectedIndex);
            }

            // If any lists remain, the first becomes current; otherwise CurrentWatchList is left
            // as it was.
            if (WatchLists.Count() > 0)
            {
                CurrentWatchList = WatchLists.FirstOrDefault();
            }
        }

        /// <summary>
        /// Handles a list's own RemoveListEvent. It removes the sender, or CurrentWatchList when
        /// the sender is not a WatchListViewModel. The first remaining list becomes current even
        /// when the answer was No.
        /// </summary>
        private void DeleteOne(object sender, EventArgs eventArgs)
        {
            if (MessageService.Show(
                ResourceService.GetString("WatchListEditorRemoveListWarning"),
                ResourceService.GetString("WatchListEditorRemoveWatchList"),
                MessageInput.YesNo,
                MessageType.Warning) ==
                MessageResponse.Yes)
            {
                var listToRemove = sender as WatchListViewModel ?? CurrentWatchList;
                _deletedWatchLists.Add(listToRemove);
                WatchLists.Remove(listToRemove);
            }

            if (WatchLists.Count() > 0)
            {
                CurrentWatchList = WatchLists.FirstOrDefault();
            }
        }

        /// <summary>
        /// Command target that discards the result of Save.
        /// </summary>
        public void SaveLists()
        {
            Save();
        }

        /// <summary>
        /// Saves every list and returns false at the first failure, before any deletion happens and
        /// with the dirty flags kept. Lists removed earlier whose Id is not present again are then
        /// deactivated, deleted and unhooked from DeleteOne. RefreshResults runs before
        /// ResetIsDirty clears the flags.
        /// </summary>
        public bool Save()
        {
            var emptyNames = HasEmptyNameWatchLists;
            foreach (WatchListViewModel list in WatchLists)
            {
                if (!list.Save())
                    return false;
            }

            // A lazy query over the current WatchLists, evaluated again for each deleted item.
            var savedWatchlists = WatchLists.Select(w => w.Id);

            var unsaveDeleted = _deletedWatchLists.Where(w => !savedWatchlists.Contains(w.Id));

            foreach (WatchListViewModel item in unsaveDeleted)
            {
                WatchListSearchService.DeactivateWatchListData(item.Id, true);
                item.Delete();
                item.RemoveListEvent -= DeleteOne;
            }

            RefreshResults();
            ResetIsDirty();
            return true;
        }

        /// <summary>
        /// Asks WatchListSearchService to refresh data across all projects for each list currently
        /// marked dirty. Save calls it just before the flags are cleared.
        /// </summary>
        public void RefreshResults()
        {
            var dirtyWatchLists = WatchLists.Where(w => w.IsDirty);
            foreach (WatchListViewModel watchList in dirtyWatchLists)
            {
                WatchListSearchService.RefreshAllProjectsWatchListData(watchList.Id);
            }
        }

        private void RunSelectedWatchLists()
        {
            if (WatchLists != null && WatchLists.Count() > 0)
            {
                // Lazy query, evaluated again at each use, including after the dirty lists are
                // saved below.
                var selectedWatchListsIds = WatchLists.Where(l => l.IsSelected).Select(i => i.Id);

                if (selectedWatchListsIds.Count() == 0)
                    return;

                // Dirty lists must be saved before the run. The user may cancel, and the first
                // list that fails to save stops the whole run with nothing activated.
                var dirtyWatchLists = WatchLists.Where(w => w.IsDirty);
                if (dirtyWatchLists.Any())
                {
                    if (
                        System.Windows.MessageBox.Show(
                            ResourceService.GetString("WatchListEditorYouHaveChanges"),
                            ResourceService.GetString("WatchListEditorRunWatchListOnSelectedProjects"),
                            MessageBoxButton.OKCancel,
                            MessageBoxImage.Warning,
                            MessageBoxResult.OK) != MessageBoxResult.OK)
                    {
                        return;
                    }
                    // ToList fixes the set of lists before ResetIsDirty changes each list's
                    // IsDirty, which the lazy query filters on.
                    foreach (WatchListViewModel watchList in dirtyWatchLists.ToList())
                    {
                        if (!watchList.Save())
                            return;
                        watchList.ResetIsDirty();
                    }
                    OnPropertyChanged("IsDirty");
                }

                // For every project and every selected list, checked projects get the list
                // activated and unchecked projects get it deactivated. The checkboxes therefore
                // define the complete set of projects for these lists.
                foreach (SelectedProjectViewModel selectedProjectViewModel in ProjectsToSelect)
                {
                    foreach (Guid guid in selectedWatchListsIds)
                    {
                        if (selectedProjectViewModel.IsSelected)
                        {
                            WatchListSearchService.ActivateWatchListData(
                                guid,
                                selectedProjectViewModel.Project,
                                true);
                        }
                        else
                        {
                            WatchListSearchService.DeactivateWatchListData(
                                guid,
                                selectedProjectViewModel.Project,
                                true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exports only lists that are selected and hold at least one entry, each through
        /// ExportList into the chosen folder, which starts at My Documents. Any exception is logged
        /// and no message is shown.
        /// </summary>
        private void Export()
        {
            try
            {
                var selctedWatchLists = WatchLists.Where(l => l.IsSelected && l.Entries.Any());
                if (!selctedWatchLists.Any())
                    return;

                string defaultFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                var fbd = new Zalvetor.Common.UI.WPF.Dialogs.WpfFolderBrowserDialog
                {
                    Description = ResourceService.GetString("WPFComponentsReportsReportWindowFolderSelection"),
                    SelectedPath = defaultFolderPath
                };

                // Only an explicit true result together with a non-empty path continues.
                bool? selected = fbd.ShowDialog();
                if (selected.HasValue && selected.Value && !string.IsNullOrEmpty(fbd.SelectedPath))
                {
                    foreach (var watchlist in selctedWatchLists)
                    {
                        watchlist.ExportList(fbd.SelectedPath);
                    }
                }
            }
            catch (Exception e)
            {
                ServiceLog.Error(e);
            }
        }

        /// <summary>
        /// Reads one list from a CSV file. A null result stops without a message, and a list with
        /// no entries shows an error. A new Id adds the list; an existing Id replaces that list
        /// only if the user answers Yes. The imported list is then saved, and any exception is
        /// traced, logged and shown.
        /// </summary>
        private void Import()
        {
            using (var openFileDialog = new OpenFileDialog()
               {
                   Filter = "CSV Files|*.csv"
               })
            {
                openFileDialog.Title = ResourceService.GetString("WatchListEditorSelectFileForImport");
                string defaultFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                openFileDialog.InitialDirectory = defaultFolderPath;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        var fileName = openFileDialog.FileName;

                        var watchlist = CsvHelper.ReadFromFile(fileName);
                        if (watchlist == null)
                            return;

                        if (!watchlist.Entries.Any())
                        {
                            MessageService.Show(
                                ResourceService.GetString("WatchListEditorWantToInsert"),
                                ResourceService.GetString("WatchListEditorViewModelImportFailed"),
                                MessageInput.OK,
                                MessageType.Error);
                            return;
                        }

                        // SetDefaultNames runs first so that existing unnamed lists take their
                        // names before the imported list picks one that differs from all of them.
                        if (watchlist.HasEmptyName)
                        {
                            SetDefaultNames();
                            watchlist.Name = GetNewName();
                        }

                        // Lists are matched by Id, not by Name.
                        var ids = WatchLists.Select(w => w.Id);
                        if (!ids.Contains(watchlist.Id))
                        {
                            BeforeNewWatchlist();

                            watchlist.RemoveListEvent += DeleteOne;
                            watchlist.PropertyChanged += OnWatchListChanged;
                            WatchLists.Add(watchlist);
                            CurrentWatchList = watchlist;
                        }
                        else if (MessageService.Show(ResourceService.GetString("WatchListEditorWantToInsert"),
                            "",
                            MessageInput.YesNo,
                            MessageType.Information) == MessageResponse.Yes) // if the watchlist exits we override the current
                        {
                            BeforeNewWatchlist();

                            // The existing entry with the same Id is made current, unhooked from
                            // DeleteOne and removed. The imported instance is wired and added at
                            // the end of the collection in its place.
                            CurrentWatchList = WatchLists.FirstOrDefault(w => w.Id == watchlist.Id);
                            CurrentWatchList.RemoveListEvent -= DeleteOne;
                            watchlist.PropertyChanged -= OnWatchListChanged;

                            WatchLists.Remove(CurrentWatchList);
                            watchlist.RemoveListEvent += DeleteOne;
                            watchlist.PropertyChanged += OnWatchListChanged;

                            WatchLists.Add(watchlist);
                            CurrentWatchList = watchlist;
                        }
                        else
                        {
                            return;
                        }

                        // Reached only after an add or a replace. The imported list is saved at
                        // once instead of waiting for the editor's Save.
                        watchlist.Save();
                        watchlist.ResetFlags();
                    }
                    catch (Exception e)
                    {
                        TraceService.Trace(TraceLevel.Error, string.Format("{0}:\n{1}", ResourceService.GetString("WatchListEditorViewModelImportFailed"), e.Message));
                        ServiceLog.Error("Import watch list failed: {0}", e.Message);
                        MessageService.Show(string.Format("{0}:\n{1}", ResourceService.GetString("WatchListEditorViewModelImportFailed"), e.Message),
                            ResourceService.GetString("WatchListEditorViewModelImportFailed"),
                            MessageInput.OK,
                            MessageType.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Clears every selection and empties the search filter. The SearchFilter setter refreshes
        /// the view, so the new list is not hidden by the filter.
        /// </summary>
        private void BeforeNewWatchlist()
        {
            foreach (WatchListViewModel watchlist in WatchLists)
            {
                watchlist.IsSelected = false;
            }

            SearchFilter = String.Empty;
        }

        /// <summary>
        /// The counter starts at 1 and grows while any list already has the candidate name.
        /// Example: with base name N and lists named N and N (1) present, the result is N (2).
        /// </summary>
        private string GetNewName()
        {
            string baseName = ResourceService.GetString("WatchListEditorNewWatchList");

            string name = baseName;
            int counter = 1;

            while (WatchLists.Any(w => w.Name == name))
            {
                name = string.Format("{0} ({1})", baseName, counter++);
            }

            return name;
        }

        /// <summary>
        /// Creates a list with a unique name and IsLoadAutomatic off, wires its handlers, clears
        /// the selection again after adding it, makes it current and raises AddedWatchlist.
        /// </summary>
        private void AddNewWatchList()
        {
            BeforeNewWatchlist();

            WatchListViewModel newWatchList = new WatchListViewModel(false)
            {
                Name = GetNewName(),
                IsLoadAutomatic = false
            };
            newWatchList.RemoveListEvent += DeleteOne;
            newWatchList.PropertyChanged += OnWatchListChanged;

            WatchLists.Add(newWatchList);
            foreach (WatchListViewModel watchListViewModel in WatchLists)
            {
                watchListViewModel.IsSelected = false;
            }

            CurrentWatchList = newWatchList;

            InvokeAddedWatchlist();
        }

        /// <summary>
        /// Deselects every list and makes the first one current, or null when there are none.
        /// </summary>
        private void ClearSelection()
        {
            foreach (WatchListViewModel watchList in WatchLists)
            {
                watchList.IsSelected = false;
            }
            CurrentWatchList = WatchLists.FirstOrDefault();
        }

        /// <summary>
        /// Works as a toggle. If every selected list has IsLoadAutomatic on, all are switched off;
        /// otherwise all are switched on. Example: of two selected lists, one automatic, both end
        /// up automatic. An empty selection gives 0 == 0, so nothing changes.
        /// </summary>
        private void ActivateSelected()
        {
            if (SelectedWatchLists == null)
                return;

            var selected = SelectedWatchLists.Cast<WatchListViewModel>();
            bool areAllActive = selected.Where(s => s.IsLoadAutomatic).Count() == selected.Count();
            foreach (WatchListViewModel watchList in selected)
            {
                watchList.IsLoadAutomatic = !areAllActive;
            }
        }

        /// <summary>
        /// Closes without saving, raising CloseEvent only when it has a subscriber.
        /// </summary>
        private void Cancel()
        {
            if (CloseEvent != null)
            {
                CloseEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Close is raised only when Save returned true, so a list that fails to save keeps the
        /// editor open.
        /// </summary>
        private void SaveAndCancel()
        {
            var result = Save();
            if (CloseEvent != null)
            {
                if (result)
                    CloseEvent(this, new EventArgs());
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        /// <summary>
        /// Only the project handlers are detached here; the handlers wired to each list remain.
        /// </summary>
        public void Dispose()
        {
            ProjectService.ProjectClosing -= OnProjectClosing;
            ProjectService.ProjectLoaded -= OnProjectLoading;
        }

        public event EventHandler AddedWatchlist;

        /// <summary>
        /// Called by AddNewWatchList after the new list becomes current. Because it is public,
        /// other code can raise the event too.
        /// </summary>
        public void InvokeAddedWatchlist()
        {
            AddedWatchlist?.Invoke(this, EventArgs.Empty);
        }
    }
}
