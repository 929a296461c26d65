/*
 * Backs a settings page where the user edits a list of data file types, each with a description,
 * extensions, an active flag, a tag and a set of header/footer signatures. Refresh builds the
 * editable entries from a DataFilesViewModel over the stored configuration section. The collection
 * and entry change handlers then track validity and whether the list differs from that stored
 * section, and this feeds IsDirty. SavePage asks the user to confirm: Yes writes the entries back
 * and requires a restart, No swaps in the backup list, and Cancel aborts the save. Refresh must
 * run before any command, because Entries stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Common.Resources;
using DataFilesConfig;
using DataFilesConfig.DataFiles;
using DataFilesConfig.DataSignature;
using Services.Configuration;
using Services.Logger;
using Services.Messages;
using Services.Trace;
using WPFComponents.ConfigurationViews;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ConfigurationSettings.ViewModels
{
    public class DataFilesConfigurationViewModel : ConfigurationViewModel, IDataFilesConfigurationViewModel
    {
        /// <summary>
        /// Raised by EditDataSignatures with the chosen entry's signature collection so that a
        /// handler can show an editor for it.
        /// </summary>
        public event EventHandler<NotificationEventArgs<ICollection<DataSignatureDescriptor>>> EditDataSignaturesNotice;

        /// <summary>
        /// Loads and saves the data file definitions; OnInit clears it so the next Refresh builds a
        /// new one from _config.
        /// </summary>
        private DataFilesViewModel _viewModel;
        /// <summary>
        /// Read once when the object is built; the entry change handler compares the edited entries
        /// against this stored section.
        /// </summary>
        private readonly DataFilesConfiguration _config = ConfigurationService.GetSection<DataFilesConfiguration>();

        private ActionCommand _restoreDefaultCommand;
        private ActionCommand _addCommand;
        private ActionCommand _deleteCommand;
        private ActionCommand _upCommand;
        private ActionCommand _downCommand;
        private ActionCommand<DataFilesConfigurationEntryViewModel> _editDataSiganturesCommand;

        /// <summary>
        /// Copy of Entries taken in the add branch of EntriesCollectionChanged; SavePage swaps it
        /// back in when the user answers No.
        /// </summary>
        private ObservableCollection<DataFilesConfigurationEntryViewModel> _originalEntries;

        private bool _dataFilesChanged;
        /// <summary>
        /// Setting it recomputes IsDirty, even if the value is unchanged.
        /// </summary>
        private bool DataFilesChanged
        {
            get
            {
                return _dataFilesChanged;
            }
            set
            {
                _dataFilesChanged = value;
                SetIsDirty();
            }
        }

        private bool _tagOthers;
        /// <summary>
        /// Bound to the option that tags uncategorized files; OnPropertyChanged makes each change
        /// recompute IsDirty.
        /// </summary>
        public bool TagOthers
        {
            get { return _tagOthers; }
            set 
            {
                if (value != TagOthers)
                {
                    _tagOthers = value;
                    OnPropertyChanged("TagOthers");
                }
            }
        }

        public ObservableCollection<DataFilesConfigurationEntryViewModel> Entries { get; private set; }
        public DataFilesConfigurationEntryViewModel SelectedEntry { get; set; }

        public ICommand RestoreDefaultCommand
        {
            get { return _restoreDefaultCommand ?? (_restoreDefaultCommand = new ActionCommand(ExecuteRestoreDefaultCommand)); }
        }

        public ICommand AddCommand
        {
            get { return _addCommand ?? (_addCommand = new ActionCommand(() => Entries.Add(new DataFilesConfigurationEntryViewModel()))); }
        }

        public ICommand DeleteCommand
        {
            // Deletion is blocked for the seven built-in categories, which are recognised by their
            // description matching a localized resource string, so renaming one of them would make
            // it deletable.
            get { return _deleteCommand ?? (_deleteCommand = new ActionCommand
                (() => Entries.Remove(SelectedEntry),
                 () => SelectedEntryExists 
                       && SelectedEntry.Description != ResourceService.GetString("GlobalImages")
                       && SelectedEntry.Description != ResourceService.GetString("GlobalVideos")
                       && SelectedEntry.Description != ResourceService.GetString("GlobalAudio")
                       && SelectedEntry.Description != ResourceService.GetString("GlobalText")
                       && SelectedEntry.Description != ResourceService.GetString("GlobalDatabases")
                       && SelectedEntry.Description != ResourceService.GetString("GlobalConfigurations")
                       && SelectedEntry.Description != ResourceService.GetString("GlobalApplications")
                      ));
            }
        }

        public ICommand UpCommand
        {
            get {return _upCommand ?? (_upCommand = new ActionCommand(ExecuteUpCommand, CanExecuteUpCommand));}
        }

        public ICommand DownCommand
        {
            get { return _downCommand ?? (_downCommand = new ActionCommand(ExecuteDownCommand, CanExecuteDownCommand)); }
        }

        public ICommand EditDataSignaturesCommand
        {
            get { return _editDataSiganturesCommand ?? (_editDataSiganturesCommand = new ActionCommand<DataFilesConfigurationEntryViewModel>(EditDataSignatures)); }
        }

        private bool SelectedEntryExists
        {
            get { return SelectedEntry != null; }
        }

        #region Initialization & destroying

        /// <summary>
        /// Runs before Refresh; dropping _viewModel forces Refresh to build a new
        /// DataFilesViewModel instead of refreshing an old one.
        /// </summary>
        public override void OnInit()
        {
            _viewModel = null;

            ViewName = ResourceService.GetString("ClientConfigurationConfigurationWindowDataFiles");
            ViewIcon = "Images/DataFilesPage.png";
        }

        /// <summary>
        /// Resets TagOthers from the stored setting, then reloads Entries. The CollectionChanged
        /// handler is hooked only when the collection is first created, so repeated refreshes do
        /// not stack subscriptions.
        /// </summary>
        public override void Refresh()
        {
            TagOthers = ConfigurationHelper.DataFilesConfiguration.TagUncategorized;

            //Refresh the viewModel
            if (_viewModel != null)
                _viewModel.RefreshViewModel();
            else
                _viewModel = new DataFilesViewModel(_config);

            //Load the entries from the viewModel
            if (Entries != null)
                Entries.Clear();
            else
            {
                // Created here rather than in the constructor, so Entries is null until the first
                // Refresh.
                Entries = new ObservableCollection<DataFilesConfigurationEntryViewModel>();
                Entries.CollectionChanged += EntriesCollectionChanged;
            }

            // GetEntriesFromViewModel is lazy, so new entry objects are built during this loop,
            // and each Add fires EntriesCollectionChanged.
            foreach (DataFilesConfigurationEntryViewModel dataFileConfiguration in GetEntriesFromViewModel())
                Entries.Add(dataFileConfiguration);
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Only resets the DataFilesViewModel and the displayed list; nothing reaches storage until
        /// SavePage.
        /// </summary>
        private void ExecuteRestoreDefaultCommand()
        {
            _viewModel.SetDefaultConfiguration();

            Entries.Clear();
            foreach (DataFilesConfigurationEntryViewModel dataFileConfiguration in GetEntriesFromViewModel())
                Entries.Add(dataFileConfiguration);
        }

        private bool CanExecuteUpCommand()
        {
            // Disabled for the first row; with three entries and index 0 selected, Up cannot run.
            return SelectedEntryExists && Entries.IndexOf(SelectedEntry) != 0;
        }

        private void ExecuteUpCommand()
        {
            int oldIndex = Entries.IndexOf(SelectedEntry);
            // Example: with the selection at index 2, Move(2, 1) swaps it with the row above,
            // which raises a Move event that marks the list changed.
            Entries.Move(oldIndex, oldIndex - 1);
        }

        private bool CanExecuteDownCommand()
        {
            // Disabled for the last row; with three entries, index 2 cannot move down.
            return SelectedEntryExists && Entries.IndexOf(SelectedEntry) != Entries.Count - 1;
        }

        private void ExecuteDownCommand()
        {
            int oldIndex = Entries.IndexOf(SelectedEntry);
            Entries.Move(oldIndex, oldIndex + 1);
        }

        /// <summary>
        /// The entry must be non-null whenever a handler is attached, because its DataSignatures is
        /// read without a check.
        /// </summary>
        private void EditDataSignatures(DataFilesConfigurationEntryViewModel entry)
        {
            if (EditDataSignaturesNotice != null)
                EditDataSignaturesNotice(this, new NotificationEventArgs<ICollection<DataSignatureDescriptor>>{Data = entry.DataSignatures});
        }

        #endregion

        #region Validate & save

        /// <summary>
        /// Keeps each entry's PropertyChanged subscription in step with membership. Any action,
        /// Move and Reset included, then marks the list changed once the page is initialized, so a
        /// plain reorder also counts as a change.
        /// </summary>
        public void EntriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (DataFilesConfigurationEntryViewModel dataFileEntry in e.OldItems)
                    dataFileEntry.PropertyChanged -= DataFilesConfigurationPageEntryChanged;
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // New entries are watched so that property edits reach
                // DataFilesConfigurationPageEntryChanged.
                foreach (DataFilesConfigurationEntryViewModel dataFileEntry in e.NewItems)
                    dataFileEntry.PropertyChanged += DataFilesConfigurationPageEntryChanged;

                //If the clear of the collection is executed keep a backup of it
                if (e.OldItems == null)
                    _originalEntries = new ObservableCollection<DataFilesConfigurationEntryViewModel>(Entries);
            }

            // Skips the changed flag during the initial load, before the page is initialized.
            if (IsInitialized)
            {
                DataFilesChanged = true;
                // The page is valid only if every entry is valid; an empty list counts as valid.
                IsValid = Entries.All(entry => entry.IsValid);
            }
        }

        //Datafiles Flow
        public override bool SavePage()
        {
            // Written before the prompt, so the tag option is stored even if the user then
            // cancels.
            ConfigurationHelper.DataFilesConfiguration.TagUncategorized = TagOthers;

            // The backing field is read directly; when only TagOthers changed, no prompt appears
            // and the method returns true.
            if (_dataFilesChanged)
            {
                MessageResponse response = MessageService.Show(
                    ResourceService.GetString("ClientConfigurationDataFilesConfigurationPageChangeEntries"),
                    ResourceService.GetString("ClientConfigurationDataFilesConfigurationPageChangeEntriesTitle"),
                    MessageInput.YesNoCancel, MessageType.Warning);
                // Yes falls through to the write-back below; Cancel returns false so the page
                // stays open unsaved.
                if (response == MessageResponse.Yes)
                    RestartRequired = true;
                else if (response == MessageResponse.Cancel)
                    return false;
                else
                {
                    // The handler is moved to the backup collection so that later edits are still
                    // tracked, and the Entries notification rebinds the view.
                    Entries.CollectionChanged -= EntriesCollectionChanged;
                    Entries = _originalEntries;
                    Entries.CollectionChanged += EntriesCollectionChanged;
                    OnPropertyChanged("Entries");
                    RestartRequired = false;
                    return true;
                }

                // Must come before SaveChanges, because it rebuilds _viewModel.DataFiles from the
                // edited rows.
                UpdateViewModelFromGui();

                _viewModel.SaveChanges();
            }

            return true;
        }

        //Helpers
        private void DataFilesConfigurationPageEntryChanged(object sender, PropertyChangedEventArgs args)
        {
            // A validity change only refreshes IsValid and leaves the changed flag as it is.
            if (args.PropertyName == "IsValid")
            {
                IsValid = Entries.All(entry => entry.IsValid);
                return;
            }

            //Check if any change has occurred to one of the entries
            var signatures = _config.Signatures;
            // Lazy projection of the stored entries with their signatures, matched by EntryId;
            // Count() and the loop below each enumerate it again.
            var configEntries =
                _config.DataFiles.Select(
                    d =>
                    new
                        {
                            Description = d.Description,
                            Active = d.Active,
                            Extensions = d.Extensions,
                            TagAs = d.TagAs,
                            DataSignatures = signatures.Where(s => s.DataFileId == d.EntryId)
                        });

            // A different number of rows means something was added or removed, so no field
            // comparison is needed.
            if (configEntries.Count() != Entries.Count)
            {
                DataFilesChanged = true;
                return;
            }

            var changed = false;

            foreach (var configEntry in configEntries)
            {
                // Local copy captured by the lookup lambda.
                var tmp = configEntry;
                // Matching is by content, not by position, so this comparison alone does not
                // detect a reorder; Move events in EntriesCollectionChanged cover that case.
                var vmEntry =
                    Entries.FirstOrDefault(
                        e =>
                        e.Description == tmp.Description && e.Extensions == tmp.Extensions &&
                        e.IsActive == tmp.Active && e.TagAs == tmp.TagAs &&
                        e.DataSignatures.Count() == tmp.DataSignatures.Count());
                
                if (vmEntry == null){
                    changed = true;
                    break;
                }

                // Every stored signature needs a view-model signature with the same Active, Name,
                // both max offsets and the same header and footer contents.
                if (configEntry.DataSignatures.Select(signature => vmEntry.DataSignatures.Any(s => s.Active == signature.Active && s.Name == signature.Name && s.FooterMaxOffset == signature.MaxFooterOffset && s.HeaderMaxOffset == signature.MaxHeaderOffset && SignaturePartText(s.Header) == (signature.Header ?? string.Empty) && SignaturePartText(s.Footer) == (signature.Footer ?? string.Empty))).Any(founded => !founded))
                {
                    changed = true;
                    break;
                }
            }

            // Assigned even when false, so an edit that is undone clears the flag again.
            DataFilesChanged = changed;
        }

        /// <summary>
        /// Lazy iterator that builds a new entry for each data file on each enumeration. Extensions
        /// are joined with semicolons, for example ["jpg","png"] becomes "jpg;png".
        /// </summary>
        private IEnumerable<DataFilesConfigurationEntryViewModel> GetEntriesFromViewModel()
        {
            foreach (var d in _viewModel.DataFiles.Values)
            {
                var entry = new DataFilesConfigurationEntryViewModel();                
                    entry.Id = d.EntryId;
                    entry.IsActive = d.Active;
                    entry.TagAs = d.TagAs;
                    entry.Description = d.Description;
                    entry.Extensions = string.Join(";", d.Extensions.ToArray());

                    foreach (Signature dataFileSignature in d.Signatures)
                    {
                        try
                        {
                            // Empty or null header or footer text gives a null part instead of
                            // calling AssembleSignature.
                            DataSignaturePart header =   !string.IsNullOrEmpty(
                                                         dataFileSignature.Header)
                                                       ? DataSignatureService.AssembleSignature(
                                                        dataFileSignature.Header)
                                                       : null,
                                              footer =   !string.IsNullOrEmpty(
                                                         dataFileSignature.Footer)
                                                       ? DataSignatureService.AssembleSignature(
                                                        dataFileSignature.Footer)
                                                       : null;

                            var metadata = new DataSignatureDescriptor
                                               {
                                                   Active = dataFileSignature.Active,
                                                   Name = dataFileSignature.Name,
                                                   Header = header,
                                                   Footer = footer,
                                                   HeaderMaxOffset = dataFileSignature.MaxHeaderOffset,
                                                   FooterMaxOffset = dataFileSignature.MaxFooterOffset
                                               };

                            entry.DataSignatures.Add(metadata);
                        }
                        catch (Exception ex)
                        {
                            TraceService.Trace(TraceLevel.Error, "Failed to create signature entry: {0}", ex.Message);
                            ServiceLog.Error(ex);
                        }
                    }

                    yield return entry;
            }
        }

        /// <summary>
        /// Maps a null part to an empty string so that saving and comparing treat a missing part
        /// and empty text the same.
        /// </summary>
        private static string SignaturePartText(DataSignaturePart part)
        {
            return part != null ? part.ToString() : string.Empty;
        }

        /// <summary>
        /// Replaces the whole data file set with the rows as displayed, in their current order.
        /// </summary>
        private void UpdateViewModelFromGui()
        {
            _viewModel.DataFiles.Clear();

            foreach (DataFilesConfigurationEntryViewModel c in Entries)
            {
                var asubsec = new List<string>();                
                    if (c.Extensions != null)
                        asubsec.AddRange(c.Extensions.Split(new []{";"}, StringSplitOptions.RemoveEmptyEntries) );

                var asec = new DataFile
                {
                    EntryId = c.Id,
                    Active = c.IsActive,
                    TagAs = c.TagAs,
                    Description = c.Description,
                    Extensions = asubsec
                };

                foreach (DataSignatureDescriptor ds in c.DataSignatures)
                {
                    string header = SignaturePartText(ds.Header);
                    string footer = SignaturePartText(ds.Footer);
                    var ssig = new Signature
                    {
                        Active = ds.Active,
                        Footer = footer,
                        Header = header,
                        MaxFooterOffset = ds.FooterMaxOffset,
                        MaxHeaderOffset = ds.HeaderMaxOffset,
                        Name = ds.Name
                    };

                    asec.Signatures.Add(ssig);
                }

                // Stored by key rather than added, so a row whose Id repeats an earlier one
                // replaces it.
                _viewModel.DataFiles[asec.EntryId] = asec;
            }
        }

        private void SetIsDirty()
        {
            // Dirty if the entries differ from storage or TagOthers differs from the stored tag
            // setting.
            IsDirty = DataFilesChanged || !(_tagOthers == ConfigurationHelper.DataFilesConfiguration.TagUncategorized);
        }

        /// <summary>
        /// Recomputes IsDirty on every property notification; skipping IsDirty itself avoids
        /// re-entering SetIsDirty if setting IsDirty announces through this method.
        /// </summary>
        public override void OnPropertyChanged(string propName)
        {
            if (propName != "IsDirty")
                SetIsDirty();

            base.OnPropertyChanged(propName);
        }

        #endregion
    }
}
