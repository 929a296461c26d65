/*
 * Backs a dialog for viewing and editing per-year daylight saving dates of time zones. Choosing a
 * zone through SelectedZone loads one row per year from TimeZoneService into a per-zone cache.
 * DaylightSavings shows the cached rows of the current zone, so edits made in one zone survive a
 * switch to another. Commands clear a year, reset the shown zone to its last saved or original
 * rows, or close the dialog. OK and a confirmed cancel merge the changed rows of every cached zone
 * into the stored configlets and save them in one call.
 */
namespace WPFComponents.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Common.Resources;
    using Zalvetor.Common.Utils.WPF.MVVM;
    using Components.Collection;
    using Data;
    using global::Services.Configuration;
    using global::Services.Messages;
    using Logic.Services.TimeZone;
    using WPFComponents.Utils.MVVM;

    public class DaylightSavingTimeViewModel : BaseVM
    {
        #region Private Properties
        /// <summary>
        /// Hours 0 through 23, exposed through AllHours as the choices for a row's start and end
        /// hour.
        /// </summary>
        private readonly List<int> _allHours = new List<int>(Enumerable.Range(0, 24));
        /// <summary>
        /// Thirty years, from 25 before the current year Y up to Y+4, newest first: Y+4, Y+3, …
        /// Y-25. Each zone loads exactly these years, and this order makes DaylightSavings list the
        /// newest year at the top.
        /// </summary>
        private readonly List<int> _allYears = new List<int>(Enumerable.Range(DateTime.Now.Year - 25, 30).OrderByDescending(i => i));
        private readonly bool _disableTimeZoneSelection;
        /// <summary>
        /// Cache keyed by zone id, then by year, holding the same row objects that DaylightSavings
        /// shows, so edits to a shown row land here too. DaylightSavingSourceInit fills it one zone
        /// at a time, and only a reset drops a zone from it.
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, DayLightSaving>> _allSavingsDates = new Dictionary<string, Dictionary<int, DayLightSaving>>();

        private TimeZoneSettings _selectedZone;
        private DayLightSaving _selectedSaving;
        private bool _isDaylightCollectionChanged;
        private bool _dataWasChanged;
        private string _title;
        private bool? _dialogResult;

        private ICommand _okCommand;
        private ICommand _cancelCommand;
        private ICommand _resetCurrentCommand;
        private ICommand _resetToOriginCommand;
        private ICommand _deleteYearCommand;
        #endregion

        #region Commands
        public ICommand DeleteYearCommand
        {
            get { return _deleteYearCommand; }
        }

        /// <summary>
        /// Clears both dates of the selected row. If the row then reports itself dirty, Save writes
        /// a configlet with no dates for that year. Nothing happens when no row is selected.
        /// </summary>
        private void DeleteYearExecute()
        {
            if (SelectedSaving == null)
            {
                return;
            }

            SelectedSaving.StartDate = null;
            SelectedSaving.EndDate = null;
        }

        public ICommand OkCommand
        {
            get { return _okCommand; }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        public ICommand ResetCurrentCommand
        {
            get { return _resetCurrentCommand; }
        }

        public ICommand ResetCurrentToOriginCommand
        {
            get { return _resetToOriginCommand; }
        }
        #endregion

        #region Public Properities
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                if (_dialogResult != value)
                {
                    _dialogResult = value;
                    OnPropertyChanged("DialogResult");
                }
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        public DayLightSaving SelectedSaving
        {
            get { return _selectedSaving; }
            set
            {
                if (value == _selectedSaving)
                {
                    return;
                }

                _selectedSaving = value;
                OnPropertyChanged("SelectedSaving");
            }
        }

        public TimeZoneSettings SelectedZone
        {
            get { return _selectedZone; }
            set
            {
                if (value == _selectedZone)
                {
                    return;
                }

                _selectedZone = value;
                OnPropertyChanged("SelectedZone");
                // Each zone change rebuilds DaylightSavings, from the cache if the zone was opened
                // before, and reselects the row of the same year.
                DaylightSavingSourceInit();
            }
        }

        public List<TimeZoneSettings> UtcItemsSource { get; set; }
        public BulkObservableCollection<DayLightSaving> DaylightSavings { get; set; }

        /// <summary>
        /// Set only after a save reaches TimeZoneService and never cleared. Close sets DialogResult
        /// to false in every case, so this flag is what tells whether anything was stored.
        /// </summary>
        public bool DataWasChanged { get { return _dataWasChanged; } }
        public bool DisableTimeZoneSelection { get { return _disableTimeZoneSelection; } }

        /// <summary>
        /// Computed on demand over every cached zone. OkCommand queries it through its CanExecute
        /// delegate; ResetCurrentCommand asks only the rows of the selected zone.
        /// </summary>
        public bool IsDirty
        {
            get { return _allSavingsDates.Values.Any(d => d.Values.Any(s => s.IsDirty)); }
        }

        public bool HasIntersection
        {
            // Looks only at the rows shown for the selected zone, so duplicates in other cached
            // zones do not block OK. Its change is announced only when DaylightSavingSourceInit
            // rebuilds the rows.
            get { return DaylightSavings.Any(s => s.IsDuplicate); }
        }

        public List<int> AllHours
        {
            get { return _allHours; }
        }
		#endregion

        public EventHandler CancelWindow;

        #region Constructors
        /// <summary>
        /// An empty selectedZoneId falls back to the local zone id.
        /// </summary>
        public DaylightSavingTimeViewModel(string selectedZoneId = "", bool disableTimeZoneSelection = false)
        {
            _disableTimeZoneSelection = disableTimeZoneSelection;
            Title = ResourceService.GetString("DaylightSavingsWindowDaylightSavings");
            // Must exist before UtcItemsSourceInit, because selecting a zone there fills this
            // collection through the SelectedZone setter.
            DaylightSavings = new BulkObservableCollection<DayLightSaving>();
            UtcItemsSourceInit(selectedZoneId);
            // The SelectedZone setter has usually loaded the zone already. This call then finds
            // the cache entry and only refills the list from it, or returns at once if no zone
            // matched.
            DaylightSavingSourceInit();
            // Commands come last, so a selected zone already has the cache entry that
            // CanResetCurrentToOriginExecute indexes.
            InitializeCommands();
        }
        #endregion

        #region ---------------Private Methods--------------

        private void ResetCurrentExecute()
        {
            var result = MessageService.Show(
                            ResourceService.GetString("DaylightSavingsWindowResetCurrentWarning"),
                            ResourceService.GetString("GlobalWarning"), MessageInput.YesNo, MessageType.Alert);

            // Any answer other than No goes on with the reset.
            if (result == MessageResponse.No)
            {
                return;
            }

            // Drops the zone's cache entry and reloads every year from the service, discarding
            // that zone's unsaved edits. Other zones keep theirs.
            DaylightSavingSourceInit(ResetTo.LastSaved);
        }

        /// <summary>
        /// Builds the full configuration for every zone, not just the selected one. Each zone
        /// starts from its stored list and has its changed years merged in. The whole set is then
        /// handed to SaveConfiguration. With selectedZoneOnly, the years of every other zone are
        /// left out, so those zones keep their stored lists and their pending edits stay unsaved.
        /// </summary>
        private void Save(bool selectedZoneOnly = false)
        {
            var list = new List<TimeZoneDaylightConfiglet>();

            foreach (var timeZone in UtcItemsSource)
            {
                // The zone's stored configlets form the base, and changed years are swapped into
                // this copy.
                var dbList = new List<TimeZoneDaylightConfiglet>(TimeZoneService.GetSavedDaylights(timeZone.ZoneId));
                Dictionary<int, DayLightSaving> values;
                // Zones never opened in the dialog have no cache entry and are written back
                // unchanged through the else branch.
                if (_allSavingsDates.TryGetValue(timeZone.ZoneId, out values)
                    && (!selectedZoneOnly || timeZone.ZoneId == SelectedZone.ZoneId))
                {
                    foreach (var kvp in _allSavingsDates[timeZone.ZoneId])
                    {
                        var savingValue = kvp.Value;
                        // Rows neither edited nor restored to origin keep their stored configlet,
                        // or stay absent if they had none.
                        if (!savingValue.IsDirty && !savingValue.WasResetFromOriginal)
                            continue;

                        var daylight = dbList.FirstOrDefault(c => c.ZoneId == timeZone.ZoneId && c.Year == savingValue.Year);

                        if (daylight != null)
                        {
                            // Dirty wins over the reset flag: an edited row replaces the stored
                            // entry even if it was also restored.
                            if (savingValue.IsDirty)
                            {
                                dbList.Remove(daylight);
                                if (savingValue.StartDate != null && savingValue.EndDate != null)
                                {
                                    // The year comes from the row and only month and day from
                                    // StartDate, with minutes and seconds zero. For example, a row
                                    // for year Y with StartDate on day 29 of month 3 and StartHour
                                    // 2 yields day 29 of month 3 of year Y at 02:00.
                                    var start = new DateTime(savingValue.Year, savingValue.StartDate.Value.Month, savingValue.StartDate.Value.Day, savingValue.StartHour, 0, 0);
                                    var end = new DateTime(savingValue.Year, savingValue.EndDate.Value.Month, savingValue.EndDate.Value.Day, savingValue.EndHour, 0, 0);
                                    dbList.Add(new TimeZoneDaylightConfiglet(start, end, savingValue.ZoneId, savingValue.Year));
                                }
                                else
                                {
                                    // With either date missing, a configlet with both dates null
                                    // is still stored, so the year stays as an explicit entry
                                    // rather than being removed.
                                    dbList.Add(new TimeZoneDaylightConfiglet(null, null, savingValue.ZoneId, savingValue.Year));
                                }
                            }
                            else if (savingValue.WasResetFromOriginal)
                            {
                                // A restored year loses its stored entry entirely.
                                dbList.Remove(daylight);
                            }
                        }
                        else
                        {
                            // With no stored entry, the row is added whether it is dirty or only
                            // flagged as restored.
                            if (savingValue.StartDate != null && savingValue.EndDate != null)
                            {
                                var start = new DateTime(savingValue.Year, savingValue.StartDate.Value.Month, savingValue.StartDate.Value.Day, savingValue.StartHour, 0, 0);
                                var end = new DateTime(savingValue.Year, savingValue.EndDate.Value.Month, savingValue.EndDate.Value.Day, savingValue.EndHour, 0, 0);
                                dbList.Add(new TimeZoneDaylightConfiglet(start, end, savingValue.ZoneId, savingValue.Year));
                            }
                            else
                            {
                                dbList.Add(new TimeZoneDaylightConfiglet(null, null, savingValue.ZoneId, savingValue.Year));
                            }
                        }
                    }
                    // Zones that end with no entries contribute nothing to the list.
                    if (dbList.Count > 0)
                    {
                        list.AddRange(dbList);
                    }
                }
                else
                {
                    if (dbList.Count > 0)
                    {
                        list.AddRange(dbList);
                    }
                }
            }
            // The list covers every zone in UtcItemsSource and goes to the service in a single
            // call.
            SaveConfiguration(list);
        }

        private void OkExecute()
        {
            // When nothing changed, the service is not called and DataWasChanged stays false.
            if (IsDirty)
            {
                Save();
            }

            Close();
        }

        private void SaveConfiguration(IEnumerable<TimeZoneDaylightConfiglet> configlets)
        {
            TimeZoneService.SaveDaylights(configlets);
            _dataWasChanged = true;
        }

        private void Close()
        {
            // Used for both OK and cancel, so the value does not tell them apart.
            DialogResult = false;
        }

        private void CancelExecute()
        {
            if (IsDirty)
            {
                var result = MessageService.Show(
                    ResourceService.GetString("DaylightSavingsWindowSaveChanges"),
                    ResourceService.GetString("GlobalWarning"), MessageInput.YesNoCancel, MessageType.Alert);

                // Cancel keeps the dialog open with its edits intact. Yes saves and closes through
                // OkExecute. No closes and drops every unsaved edit.
                if (result == MessageResponse.Cancel)
                    return;
                if (result == MessageResponse.Yes)
                    OkExecute();
            }

            // After Yes, OkExecute has already closed. Setting the same DialogResult again raises
            // no second notification.
            Close();
        }

        private void ResetCurrentToOriginExecute()
        {
            var result = MessageService.Show(
                            ResourceService.GetString("DaylightSavingsWindowResetCurrentWarning"),
                            ResourceService.GetString("GlobalWarning"), MessageInput.YesNo, MessageType.Alert);

            if (result == MessageResponse.No)
            {
                return;
            }
            // Rebuilds the zone with origin rows for its changed years and saves them at once.
            DaylightSavingSourceInit(ResetTo.Origin);
        }

        private bool CanResetCurrentToOriginExecute()
        {
            if (SelectedZone == null)
            {
                return false;
            }

            // Indexes the cache without a check, relying on the entry that
            // DaylightSavingSourceInit creates whenever a zone is selected. Returns true when any
            // cached year of the zone is not in its original state.
            return _allSavingsDates[SelectedZone.ZoneId].Select(s => s.Value).Any(v => !v.IsOriginally);
        }

        private void InitializeCommands()
        {
            _deleteYearCommand = new ActionCommand(DeleteYearExecute, () => true);
            // OK needs at least one dirty row in any zone and no duplicate among the shown rows.
            _okCommand = new ActionCommand(OkExecute, () => IsDirty && !HasIntersection);
            _cancelCommand = new ActionCommand(CancelExecute, () => true);
            // Unlike OK, this checks only the rows of the shown zone.
            _resetCurrentCommand = new ActionCommand(ResetCurrentExecute, () => DaylightSavings.Any(s => s.IsDirty));
            _resetToOriginCommand = new ActionCommand(ResetCurrentToOriginExecute, CanResetCurrentToOriginExecute);
        }

        private void DaylightSavingSourceInit(ResetTo reset = ResetTo.None)
        {
            if (SelectedZone == null)
            {
                return;
            }

            // Remembered so the same year stays selected after the rebuild. With nothing selected,
            // the current year is used, which always lies in the loaded range.
            var lastSelectedYear = DateTime.Now.Year;
            if (SelectedSaving != null)
            {
                lastSelectedYear = SelectedSaving.Year;
            }

            // Clearing and refilling happen between BeginBulkOperation and EndBulkOperation on the
            // collection the view binds to.
            DaylightSavings.BeginBulkOperation();
            DaylightSavings.Clear();

            // A reset drops the zone's cached rows, so the else branch below reloads them from the
            // service.
            if (reset == ResetTo.LastSaved || reset == ResetTo.Origin)
            {
                if (!string.IsNullOrEmpty(SelectedZone.ZoneId))
                {
                    Dictionary<int, DayLightSaving> values;
                    if (_allSavingsDates.TryGetValue(SelectedZone.ZoneId, out values))
                    {
                        _allSavingsDates.Remove(SelectedZone.ZoneId);
                    }
                }
            }

            // Cached rows are shown newest year first, matching the order of a fresh load.
            if (reset == ResetTo.None && _allSavingsDates.ContainsKey(SelectedZone.ZoneId))
            {
                var values = _allSavingsDates[SelectedZone.ZoneId];
                DaylightSavings.AddRange(values.OrderByDescending(z => z.Key).Select(z => z.Value));
            }
            else
            {
                if (!_allSavingsDates.ContainsKey(SelectedZone.ZoneId))
                {
                    _allSavingsDates.Add(SelectedZone.ZoneId, new Dictionary<int, DayLightSaving>());
                }
                foreach (var year in _allYears)
                {
                    // Each year first loads the row requested with false. For an origin reset, a
                    // year whose row is not IsOriginally uses the row requested with true instead.
                    // That row is flagged WasResetFromOriginal, so Save removes or adds its stored
                    // entry.
                    var dl = TimeZoneService.GetDaylightDatesByZoneAndYear(SelectedZone.ZoneId, year, false);
                    if(reset == ResetTo.Origin && !dl.IsOriginally)
                    {
                        var odl = TimeZoneService.GetDaylightDatesByZoneAndYear(SelectedZone.ZoneId, year, true);
                        odl.WasResetFromOriginal = true;
                        _allSavingsDates[SelectedZone.ZoneId].Add(year, odl);
                        DaylightSavings.Add(odl);    
                    }
                    else
                    {
                        _allSavingsDates[SelectedZone.ZoneId].Add(year, dl);
                        DaylightSavings.Add(dl);    
                    }
                }
            }
            DaylightSavings.EndBulkOperation();
            if(reset == ResetTo.Origin)
            {
                // Persists the restored years right away. The rows were just rebuilt, so Save sees
                // only the WasResetFromOriginal flags. Other zones are left out so their pending
                // edits stay unsaved.
                Save(true);
            }
            // Null if the remembered year is not among the loaded years.
            SelectedSaving = DaylightSavings.FirstOrDefault(s => s.Year == lastSelectedYear);
            // Raised here because the shown rows, and with them any duplicates, have just changed.
            OnPropertyChanged("HasIntersection");
        }

        private void UtcItemsSourceInit(string selectedZoneId = "")
        {
            // Rebuilt on each call. Save walks this list to decide which zones are written.
            UtcItemsSource = new List<TimeZoneSettings>(TimeZoneService.GetTimeZones());
            string zoneId = string.IsNullOrEmpty(selectedZoneId)
                             ? TimeZoneService.GetLocalZoneId()
                             : selectedZoneId;

            if (!string.IsNullOrEmpty(zoneId))
            {
                // When no zone matches, SelectedZone stays null, no rows load and DaylightSavings
                // stays empty.
                SelectedZone = UtcItemsSource.FirstOrDefault(z => z.ZoneId == zoneId);
            }
        }
        #endregion
    }
}
