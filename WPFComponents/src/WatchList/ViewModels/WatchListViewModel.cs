/*
 * View model for one named list of watch entries. It tracks edits against captured original values
 * to report IsDirty, and validates the name and entries through IDataErrorInfo and IsValid. It
 * filters entries by search text on the collection's default view, exports the list to CSV after a
 * save dialog, and saves or deletes it through the watch-list and project services. Dirty tracking
 * stays off until ResetFlags sets _isInitialized. Entry add and remove events attach per-entry
 * handlers that re-raise IsValid and recompute which entries share a value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Serialization;
using Common.Resources;
using Data;
using Logic.Services.Project;
using WPFComponents.Utils.MVVM;
using WPFComponents.WatchList.Utils;
using WPFComponents.WatchList.ViewModels;
using Services;
using Services.Messages;
using Services.WatchLists;
using Utils.Types;

namespace WPFComponents.WatchList.ViewModels
{
    public class WatchListViewModel : IWatchListViewModel, INotifyPropertyChanged, IIdentifiable, IDataErrorInfo
    {
        /// <summary>
        /// Shared by both date strings with the invariant culture, so days and months below 10 get
        /// a leading zero, e.g. day 5 of month 3 gives "05/03/...".
        /// </summary>
        private const string Format = "dd/MM/yyyy";
        /// <summary>
        /// Holds the previous ModificationDate while Save runs, so a failed save can put it back.
        /// </summary>
        private TimeStamp _saveDate;

        /// <summary>
        /// Set when entries are added or removed after initialization; cleared by ResetIsDirty and
        /// ResetFlags.
        /// </summary>
        private bool _collectionChanged;
        private bool _treeIsDirty;
        /// <summary>
        /// While false, IsDirty returns false and collection changes are not recorded, so filling a
        /// loaded list does not count as an edit.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// A null original means no baseline has been captured yet; the first differing assignment
        /// to Name or Description becomes the baseline.
        /// </summary>
        private string _originalName;
        private string _originalDescription;

        /// <summary>
        /// Nullable so the first assignment, even of the current value, can be recorded as the
        /// baseline.
        /// </summary>
        private bool? _originalIsLoadAutomatic;
        private bool? _originalSelectedToRun;
        private bool _isSelected;
        private string _name;
        private string _description;

        private ObservableCollection<WatchListEntry> _entries;

        private WatchListEntry _selectedEntry;
        private TimeStamp _creationDate;
        private TimeStamp _modificationDate;
        private bool _isLoadAutomatic;
        private bool _selectedToRun;
        /// <summary>
        /// Starts true, so the name counts as unique until IsNameUnique is set to false.
        /// </summary>
        private bool _isNameUnique = true;
        private List<TreeDataTypeNodeVM> _selectedViewsTree;
        /// <summary>
        /// Written only by the IDataErrorInfo indexer, from whether the name is empty.
        /// </summary>
        private bool _isValid = true;

        #region Events

        public event EventHandler RemoveListEvent;
        public event EventHandler AddedEntry;

        #endregion

        /// <summary>
        /// New lists get a fresh Id and creation time and start dirty tracking at once. Lists
        /// loaded from the database keep a default Id and CreationDate, and tracking stays off
        /// until ResetFlags is called.
        /// </summary>
        public WatchListViewModel(bool isLoadedFromDatabase = false)
        {
            if (!isLoadedFromDatabase)
            {
                Id = Guid.NewGuid();
                CreationDate = new TimeStamp(DateTime.Now);

                ResetFlags();
            }
        }

        /// <summary>
        /// Raised by AddEntryCommand after the new entry has been added and selected.
        /// </summary>
        public void InvokeAddedEntry()
        {
            EventHandler handler = AddedEntry;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #region IWatchListViewModel Members

        public string SearchFilter
        {
            get { return _searchFilter; }
            // Refreshes the view only once the collection exists; otherwise the value is just
            // stored, and FilterEntry reads it when the view is created later.
            set
            {
                _searchFilter = value;
                if (_entries != null)
                {
                    RefreshEntries();
                }
            }
        }

        public bool HasEmptyName
        {
            get { return string.IsNullOrEmpty(Name); }
        }

        /// <summary>
        /// Checks run in order: not initialized, added or removed entries, any dirty entry, a dirty
        /// tree, then Name, IsLoadAutomatic and Description against their originals.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if (!_isInitialized)
                {
                    return false;
                }

                if (_collectionChanged)
                {
                    return true;
                }

                if (_entries != null && _entries.Any(t => t != null && t.IsDirty))
                {
                    return true;
                }

                if (_treeIsDirty)
                {
                    return true;
                }

                // A nullable original compares unequal to any bool. A new list whose
                // IsLoadAutomatic was never assigned (null vs false) therefore reports dirty until
                // that property is set or ResetIsDirty runs. A null name against a null original
                // compares equal.
                if (_originalName != _name
                    || _originalIsLoadAutomatic != _isLoadAutomatic
                    || _originalDescription != _description)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public string Name
        {
            get { return _name; }
            // An assignment equal to the current value returns before the original is captured, so
            // setting null on a new list records nothing. Setting "A" records "A" as the baseline;
            // a later change to "B" makes IsDirty true, and going back to "A" clears that part.
            set
            {
                if (_name == value)
                {
                    return;
                }

                if (_originalName == null)
                {
                    _originalName = value;
                }

                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value)
                {
                    return;
                }

                if (_originalDescription == null)
                {
                    _originalDescription = value;
                }
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Created lazily. The CollectionChanged hook and FilterEntry are installed once, on the
        /// default view that bindings to this collection share.
        /// </summary>
        public ObservableCollection<WatchListEntry> Entries
        {
            get
            {
                if (_entries == null)
                {
                    _entries = new ObservableCollection<WatchListEntry>();
                    _entries.CollectionChanged += EntriesCollectionChanged;
                    CollectionViewSource.GetDefaultView(Entries).Filter = FilterEntry;
                }

                return _entries;
            }
            // Moves the CollectionChanged hook from the old collection to the new one and
            // reinstalls the filter on the new collection's default view; the swap itself does not
            // mark the list dirty.
            set
            {
                if (_entries == value)
                {
                    return;
                }

                if (_entries != null)
                {
                    _entries.CollectionChanged -= EntriesCollectionChanged;
                }

                _entries = value;

                Entries.CollectionChanged += EntriesCollectionChanged;
                CollectionViewSource.GetDefaultView(_entries).Filter = FilterEntry;

                OnPropertyChanged("Entries");
            }
        }

        public WatchListEntry SelectedEntry
        {
            get { return _selectedEntry; }
            set
            {
                if (_selectedEntry == value)
                {
                    return;
                }
                _selectedEntry = value;
                OnPropertyChanged("SelectedEntry");
            }
        }

        /// <summary>
        /// Also raises CreationDateString, because that string is derived from this value.
        /// </summary>
        public TimeStamp CreationDate
        {
            get { return _creationDate; }
            set
            {
                _creationDate = value;
                OnPropertyChanged("CreationDate");
                OnPropertyChanged("CreationDateString");
            }
        }

        public TimeStamp ModificationDate
        {
            get { return _modificationDate; }
            set
            {
                _modificationDate = value;
                OnPropertyChanged("ModificationDate");
                OnPropertyChanged("ModificationDateString");
            }
        }

        public string CreationDateString
        {
            get { return _creationDate.Value.ToString(Format, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Empty when there is no modification date, e.g. for a list that has never been saved.
        /// </summary>
        public string ModificationDateString
        {
            get
            {
                if (_modificationDate != null)
                {
                    return _modificationDate.Value.ToString(Format, CultureInfo.InvariantCulture);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Unlike Name, the original is captured before the equality check. Assigning false to a
        /// new list records false as the baseline without raising a change.
        /// </summary>
        public bool IsLoadAutomatic
        {
            get { return _isLoadAutomatic; }
            set
            {
                if (!_originalIsLoadAutomatic.HasValue)
                {
                    _originalIsLoadAutomatic = value;
                }
                if (_isLoadAutomatic == value)
                {
                    return;
                }
                _isLoadAutomatic = value;
                OnPropertyChanged("IsLoadAutomatic");
            }
        }

        /// <summary>
        /// Groups every value, blanks included, so two blank entries count as duplicates here.
        /// SetUniqueness ignores blank values.
        /// </summary>
        public bool HasNotUniqueEntries
        {
            get
            {
                var hasNotUniqueEntries = Entries
                    .GroupBy(e => e.EntryValue)
                    .Count(g => g.Count() > 1);
                return hasNotUniqueEntries > 0;
            }
        }

        /// <summary>
        /// Captures the first value as its original and raises a change on every assignment, even
        /// an unchanged one.
        /// </summary>
        public bool SelectedToRun
        {
            get { return _selectedToRun; }
            set
            {
                if (!_originalSelectedToRun.HasValue)
                {
                    _originalSelectedToRun = value;
                }
                _selectedToRun = value;
                OnPropertyChanged("SelectedToRun");
            }
        }

        public bool IsNameUnique
        {
            get { return _isNameUnique; }
            set
            {
                if (_isNameUnique == value)
                {
                    return;
                }

                _isNameUnique = value;
                OnPropertyChanged("IsNameUnique");
            }
        }

        /// <summary>
        /// Builds the default tree on first read and subscribes to each top-level node, so their
        /// IsDirty changes reach TreePropertyChanged. The setter moves those subscriptions to the
        /// new nodes.
        /// </summary>
        public List<TreeDataTypeNodeVM> SelectedViewsTree
        {
            get
            {
                if (_selectedViewsTree == null)
                {
                    _selectedViewsTree = TreeDataTypeNodeVM.CreateNewWatchListTypeTree();
                    foreach (var t in _selectedViewsTree)
                    {
                        t.PropertyChanged += TreePropertyChanged;
                    }
                }
                return _selectedViewsTree;
            }
            set
            {
                if (_selectedViewsTree != null)
                {
                    foreach (var t in _selectedViewsTree)
                    {
                        t.PropertyChanged -= TreePropertyChanged;
                    }
                }

                _selectedViewsTree = value;

                foreach (var t in _selectedViewsTree)
                {
                    t.PropertyChanged += TreePropertyChanged;
                }

                OnPropertyChanged("SelectedViewsTree");
            }
        }

        /// <summary>
        /// Each read builds a new command. It adds a blank red entry, selects it so the view can
        /// focus it, then raises AddedEntry.
        /// </summary>
        public System.Windows.Input.ICommand AddEntryCommand
        {
            get
            {
                return
                    new ActionCommand(
                        () =>
                            {
                                var entry = new WatchListEntry(string.Empty, Colors.Red, false, false);
                                Entries.Add(entry);
                                SelectedEntry = entry;
                                InvokeAddedEntry();
                            }, CanAddEntry);
            }
        }

        /// <summary>
        /// Disabled while a search filter is set, because a blank entry fails FilterEntry for any
        /// non-empty filter and would be hidden. With no entries, All is true, so adding is
        /// allowed.
        /// </summary>
        private bool CanAddEntry()
        {
            if (string.IsNullOrEmpty(SearchFilter))
            {
                return Entries.All(e => e.IsValid);
            }
            return false;
        }

        public System.Windows.Input.ICommand RemoveEntryCommand
        {
            // Enabled only while an entry is selected; unlike DeleteEntry, it does not refresh the
            // view afterwards.
            get { return new ActionCommand(() => Entries.Remove(SelectedEntry), () => SelectedEntry != null); }
        }

        public System.Windows.Input.ICommand DeleteCommand
        {
            get { return new ActionCommand(RemoveList); }
        }

        public System.Windows.Input.ICommand ExportCommand
        {
            get { return new ActionCommand(Export); }
        }

        public System.Windows.Input.ICommand DeleteEntryCommand
        {
            get { return new ActionCommand(DeleteEntry); }
        }

        /// <summary>
        /// Only top-level nodes are subscribed, so this reacts only to their IsDirty changes and
        /// then re-raises IsDirty for this model.
        /// </summary>
        private void TreePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDirty")
            {
                var model = sender as TreeDataTypeNodeVM;
                if (model == null)
                {
                    return;
                }

                // Only IsDirty changes on top-level tree nodes are relayed to this model. The
                // tree is dirty while any of its top-level nodes is.
                _treeIsDirty = _selectedViewsTree.Any(t => t.IsDirty);

                OnPropertyChanged("IsDirty");
            }
        }

        private void DeleteEntry()
        {
            if (SelectedEntry != null)
            {
                Entries.Remove(SelectedEntry);
                RefreshEntries();
            }
        }

        /// <summary>
        /// Re-runs FilterEntry over every entry after the filter or the entries change.
        /// </summary>
        private void RefreshEntries()
        {
            try
            {
                CollectionViewSource.GetDefaultView(Entries).Refresh();
            }
            catch
            {
                // Do nothing
            }
        }

        #endregion

        /// <summary>
        /// Leaves the actual removal to whoever handles RemoveListEvent; the event args are null.
        /// </summary>
        private void RemoveList()
        {
            if (RemoveListEvent != null)
            {
                RemoveListEvent(this, null);
            }
        }

        public void Export()
        {
            ExportList();
        }

        /// <summary>
        /// The default file name is Name with each character that is invalid in a file name
        /// removed, e.g. "a/b" becomes "ab.csv". The dialog opens when that name is empty, the file
        /// already exists, or no path was given, so Export always prompts. Cancelling returns
        /// without writing. A given path with a new name is written directly.
        /// </summary>
        public void ExportList(string selectedPath = null)
        {
            using (var fileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                fileDialog.Filter = "CSV Files|*.csv";
                var path = selectedPath ?? System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                var filename = Name;
                foreach (var invalidChar in Path.GetInvalidFileNameChars())
                {
                    filename = filename.Replace(invalidChar.ToString(), string.Empty);
                }

                var csvName = string.Format("{0}.csv", filename);
                var filePath = Path.Combine(path, csvName);
                if (string.IsNullOrEmpty(filename) || File.Exists(filePath) || string.IsNullOrEmpty(selectedPath))
                {
                    fileDialog.InitialDirectory = path;
                    fileDialog.FileName = filePath;
                    fileDialog.Title = ResourceService.GetString("WatchListEditorSelectFileForExport");
                    if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        filePath = fileDialog.FileName;
                    }
                    else
                    {
                        return;
                    }
                }

                try
                {
                    string fullFileCsvPath = filePath;
                    // An error while writing the file is shown to the user.
                    CsvHelper.WriteToFile(fullFileCsvPath, this);
                }
                catch (Exception ex)
                {
                    MessageService.Show(ex.Message, ResourceService.GetString("GlobalError"), MessageInput.Ok, MessageType.Error);
                }
            }
        }

        /// <summary>
        /// Makes the current values the new baseline and resets every entry and top-level tree
        /// node. Reading SelectedViewsTree here builds the tree if it does not exist yet.
        /// _treeIsDirty itself changes only when a node raises an IsDirty change.
        /// </summary>
        public void ResetIsDirty()
        {
            _collectionChanged = false;
            _originalIsLoadAutomatic = IsLoadAutomatic;
            _originalName = Name;
            _originalSelectedToRun = SelectedToRun;
            _originalDescription = Description;

            foreach (var entry in Entries)
            {
                entry.ResetIsDirty();
            }

            foreach (var node in SelectedViewsTree)
            {
                node.ResetIsDirty();
            }
        }

        /// <summary>
        /// Turns dirty tracking on and clears the collection flag, but captures no originals.
        /// </summary>
        public void ResetFlags()
        {
            _isInitialized = true;
            _collectionChanged = false;
        }

        #region Private Methods

        /// <summary>
        /// New entries get an entry handler so their edits re-raise IsValid and recompute
        /// uniqueness; removed entries are unhooked. The change counts as an edit only once
        /// tracking is on.
        /// </summary>
        private void EntriesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var entry in e.NewItems.Cast<WatchListEntry>())
                {
                    entry.PropertyChanged += WatchListEntryChanged;
                }
            }
            else if (e.OldItems != null)
            {
                foreach (var entry in e.OldItems.Cast<WatchListEntry>())
                {
                    entry.PropertyChanged -= WatchListEntryChanged;
                }
            }
            OnPropertyChanged("IsValid");
            OnPropertyChanged("Entries");

            SetUniqueness();

            if (_isInitialized)
            {
                _collectionChanged = true;
                OnPropertyChanged("IsDirty");
            }
        }

        /// <summary>
        /// If assigning NotUnique raises PropertyChanged on an entry, WatchListEntryChanged is
        /// re-entered. This flag makes those nested calls return after re-raising IsValid, so
        /// SetUniqueness does not recurse.
        /// </summary>
        private bool _isSettingUniqueness;

        private void WatchListEntryChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("IsValid");
            if (_isSettingUniqueness)
            {
                return;
            }

            _isSettingUniqueness = true;
            if (e.PropertyName == "EntryValue")
            {
                SetUniqueness();
            }
            _isSettingUniqueness = false;
        }

        /// <summary>
        /// Clears every flag, then marks each entry whose non-empty value occurs more than once.
        /// Values "x", "y", "x", "" mark both "x" entries only. String grouping is case-sensitive,
        /// so "X" and "x" stay distinct.
        /// </summary>
        private void SetUniqueness()
        {
            foreach (var entry in Entries)
            {
                entry.NotUnique = false;
            }

            var nonUniqueValues = Entries.Where(e => !string.IsNullOrEmpty(e.EntryValue))
                .GroupBy(e => e.EntryValue)
                .Where(g => g.Count() > 1);

            var nonUniqueEntries = nonUniqueValues.SelectMany(g => g);

            foreach (var entry in nonUniqueEntries)
            {
                entry.NotUnique = true;
            }
        }

        #endregion

        /// <summary>
        /// The new modification date is set before GetTransactionItem is called. If the service
        /// reports failure, the earlier date is restored. The dirty baseline is not reset here.
        /// </summary>
        public bool Save()
        {
            _saveDate = ModificationDate;
            ModificationDate = new TimeStamp(DateTime.Now);
            var t = WatchListsLoader.GetTransactionItem(this);
            var succes = WatchListsService.Save(t);

            if (!succes)
            {
                ModificationDate = _saveDate;
            }
            return succes;
        }

        /// <summary>
        /// In each project that has this list among its active lists, only the first entry with
        /// this Id is removed, by index, before the list is deleted through the service.
        /// </summary>
        public void Delete()
        {
            var projectsWithThisWatchList = ProjectService.Projects.Where(p => p.ActiveWatchLists.Count(w => w.WatchListId == Id) > 0);
            foreach (var project in projectsWithThisWatchList)
            {
                var list = project.ActiveWatchLists.Select((it, ind) => new {item = it, index = ind});

                var indexToRemove = list
                    .Where(i => i.item.WatchListId == Id)
                    .Select(n => n.index)
                    .First();

                project.ActiveWatchLists.RemoveAt(indexToRemove);
            }

            WatchListsService.Delete(Id);
        }

        private void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IIdentifiable Members

        /// <summary>
        /// Assigned by the constructor for new lists; Delete matches projects' active lists on it.
        /// </summary>
        public Guid Id { get; set; }

        #endregion

        #region IFilterable Members

        private string _searchFilter;

        /// <summary>
        /// Case-insensitive substring match: filter "ab" keeps "xAbc". An empty filter keeps every
        /// entry, and objects that are not entries are hidden.
        /// </summary>
        private bool FilterEntry(object obj)
        {
            var entry = obj as WatchListEntry;
            if (entry != null)
            {
                return (string.IsNullOrEmpty(_searchFilter) || entry.EntryValue.IndexOf(_searchFilter, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            return false;
        }

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// An empty list is invalid even with a valid name, because Entries.Any() must also hold.
        /// _isValid reflects only the last indexer query.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return _isValid &&
                       Entries.All(e => e.IsValid) &&
                       _isNameUnique &&
                       Entries.Any();
            }
        }

        /// <summary>
        /// Each query sets _isValid from whether the name is empty, whatever the column. A
        /// non-unique name is reported here but enters IsValid through _isNameUnique.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                _isValid = !HasEmptyName;
                if (columnName == "Name")
                {
                    if (string.IsNullOrEmpty(Name))
                    {
                        OnPropertyChanged("IsValid");
                        return ResourceService.GetString("WatchListEditorViewModelEmptyNameError");
                    }
                    if (!_isNameUnique)
                    {
                        return ResourceService.GetString("WatchListEditorViewModelNotUniqueNameError");
                    }
                }
                else if (columnName == "Entries")
                {
                    // With no entries, the "Entries" column returns an error message; otherwise it
                    // returns null.
                    if (!Entries.Any())
                    {
                        return ResourceService.GetString("WatchListEditorViewModelNoEntries");
                    }
                }

                OnPropertyChanged("IsValid");
                return null;
            }
        }

        /// <summary>
        /// Always empty, so no object-level error is reported; errors come only from the indexer.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        #endregion
    }
}
