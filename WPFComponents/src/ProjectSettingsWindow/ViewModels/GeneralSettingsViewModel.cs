/*
 * Backs the general settings page, which holds a time zone choice and a daylight savings flag. The
 * constructor builds the zone list: a leading entry with an empty id that stands for the original
 * time zone value, followed by the service's zones. It then preselects the project's current zone.
 * IsDirty compares the page's values with the project's data store and adds a flag set by a
 * separate daylight saving dialog. SavePage writes the values back to that store. Setters and the
 * dialog raise IsDirty notifications so that bound commands and views can re-evaluate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Data;
using Logic.Services.TimeZone;
using WPFComponents.Utils.MVVM;
using WPFComponents.ViewModels;
using WPFComponents.Windows;
using Common.MapLibrary.Windows;
using WPFComponents.Workspace;

namespace WPFComponents.ProjectSettingsWindow.ViewModels
{
    public class GeneralSettingsViewModel : IProjectSettingsViewModel, INotifyPropertyChanged
    {
        private ImageSource _icon;
        private TimeZoneSettings _selectedZone;
        private readonly ProjectState _projectState;
        private bool _enableDaylightSavings;
        private bool _daylightSavingsChanged = false;
        /// <summary>
        /// Each get builds a new, always-enabled command.
        /// </summary>
        public ICommand RunDaylightSavingWindowCommand
        {
            get { return new ActionCommand(RunDaylightSavingWindow, () => true); }
        }
        /// <summary>
        /// Opens a modal dialog for the currently selected zone id. After it closes, the page
        /// records whether the dialog changed data and raises IsDirty so that save state refreshes.
        /// </summary>
        private void RunDaylightSavingWindow()
        {
            var daylightSavingWindow = new GenericWindow()
            {
                Width = 700,
                Height = 580,
                SizeToContent = System.Windows.SizeToContent.Manual,
                ResizeMode = System.Windows.ResizeMode.NoResize
            };
            WorkspaceManager.SetMainFormAsOwner(daylightSavingWindow);
            var daylightSavingVm = new DaylightSavingTimeViewModel(_selectedZone.ZoneId, false);
            daylightSavingWindow.Content = daylightSavingVm;
            daylightSavingWindow.ShowDialog();
            // The flag is overwritten rather than accumulated, so a later dialog session with no
            // changes clears an earlier true.
            _daylightSavingsChanged = daylightSavingVm.DataWasChanged;
            OnPropertyChanged("IsDirty");
        }
        public string Name
        {
            get { return Common.Resources.ResourceService.GetString(("ClientConfigurationConfigurationWindowGeneralSettings")); }
        }
        public ImageSource Icon
        {
            get
            {
                // The icon is loaded lazily. If loading throws, the exception is swallowed, _icon
                // stays null, this get returns null and the next get tries again.
                if (_icon == null)
                {
                    try
                    {
                        var gettingStarted = new System.Windows.Media.Imaging.BitmapImage();
                        gettingStarted.BeginInit();
                        gettingStarted.UriSource = new Uri("pack://application:,,,/WPFComponents;component/ConfigurationViews/Images/GeneralSettingsPage.png");
                        gettingStarted.EndInit();
                        _icon = gettingStarted;
                    }
                    catch (Exception) { }
                }
                return _icon;
            }
        }
        public void SavePage()
        {
            // A clean page writes nothing, but the daylight flag reset below still runs.
            if (IsDirty)
            {
                // An empty id means the leading original-value entry is selected. In that branch
                // the store is restored and EnableDaylightSavings is not written.
                if (!string.IsNullOrEmpty(SelectedZone.ZoneId))
                {
                    _projectState.DataStore.EnableDaylightSavings = EnableDaylightSavings;
                    _projectState.DataStore.TimeZoneInfo = TimeZoneService.GetTimeZoneById(SelectedZone.ZoneId);
                }
                else
                {
                    //original time zone value selected
                    _projectState.DataStore.RestoreOriginalTimeZoneForTimeStamps();
                }
            }
            // The reset runs after every save. IsDirty then depends only on comparing the page
            // with the data store.
            _daylightSavingsChanged = false;
            OnPropertyChanged("IsDirty");
        }

        public bool IsDirty
        {
            get
            {
                // A null TimeZoneInfo maps to "", so it matches the leading original-value entry.
                var currentZoneId = _projectState.DataStore.TimeZoneInfo == null ? "" : _projectState.DataStore.TimeZoneInfo.Id;
                // The page is dirty if any one of three things holds: the dialog changed data, the
                // zone id differs, or the flag differs. Example: store zone X with the flag on,
                // page zone X with the flag on and no dialog change gives false.
                var canBeDirty = _daylightSavingsChanged == false && currentZoneId == SelectedZone.ZoneId && _projectState.DataStore.EnableDaylightSavings == _enableDaylightSavings;
                return !canBeDirty;
            }
        }
        public bool IsValid { get { return true; } }
        public GeneralSettingsViewModel(ProjectState projectState)
        {
            _projectState = projectState;
            // Init sets properties through their setters, so notifications fire before any
            // listener can be attached.
            UtcItemsSourceInit();
        }
        public List<TimeZoneSettings> UtcItemsSource { get; set; }
        public TimeZoneSettings SelectedZone
        {
            get { return _selectedZone; }
            set
            {
                // Assigning the same value raises no notifications.
                if (value == _selectedZone)
                {
                    return;
                }
                _selectedZone = value;
                OnPropertyChanged("SelectedZone");
                OnPropertyChanged("IsDirty");
            }
        }
        public bool EnableDaylightSavings
        {
            get { return _enableDaylightSavings; }
            set
            {
                if (value == _enableDaylightSavings)
                {
                    return;
                }
                _enableDaylightSavings = value;
                OnPropertyChanged("IsDirty");
                OnPropertyChanged("EnableDaylightSavings");
            }
        }
        private void UtcItemsSourceInit()
        {
            {
                EnableDaylightSavings = _projectState.DataStore.EnableDaylightSavings;
                string projectTimeZoneId = _projectState.DataStore.TimeZoneInfo == null ? "" : _projectState.DataStore.TimeZoneInfo.Id;
                UtcItemsSource = new List<TimeZoneSettings>
                {
                    new TimeZoneSettings("", TimeSpan.Zero, Common.Resources.ResourceService.GetString(("ClientConfigurationGeneralConfigurationPageOriginalTimeZoneValue"))),
                };
                UtcItemsSource.AddRange(TimeZoneService.GetTimeZones());
                // An empty store zone, or an id that is not in the list, falls through to the
                // first entry.
                if (!string.IsNullOrEmpty(projectTimeZoneId))
                {
                    var selectedZone = UtcItemsSource.FirstOrDefault(z => z.ZoneId == projectTimeZoneId);
                    if (selectedZone != null)
                    {
                        SelectedZone = selectedZone;
                        return;
                    }
                }
            }
            // First() cannot fail here, because the list always holds at least the original-value
            // entry.
            SelectedZone = UtcItemsSource.First();
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion
    }
}
