using System.Collections.Generic;
using System.ComponentModel;
using Common.Resources;
using Logic.Services.ImageVerify;
using Logic.Services.StartupInitializations;
using Logic.Services.TimeZone;
using Logic.Sessions;
using Services.Configuration;
using Services.FileSystemDump;
using Services.UILocalization;
using TableExport;

namespace WPFComponents.ConfigurationSettings.ViewModels
{
    /// <summary>
    /// Settings page for the general settings: the program's language, the file system dump, CSV
    /// export, image hash verification, sessions, memory highlights, the data views and the time
    /// zone. The page edits the configuration sections themselves; Cancel reverts them to their
    /// saved values. A new language takes effect after a restart, changed view settings close the
    /// open views, and a changed time zone asks for the projects to be reopened.
    /// </summary>
    public class GeneralConfigurationViewModel : ConfigurationViewModel
    {
        private readonly List<ConfigurationSection> _sections = new List<ConfigurationSection>();
        private bool _timeZoneChanged;

        public UILocalizationConfiguration UILocalizationConfiguration { get; private set; }

        public FileSystemDumpConfiguration FileSystemDumpConfiguration { get; private set; }

        public CSVExportConfiguration CSVExportConfiguration { get; private set; }

        public UfdConfiguration UfdConfiguration { get; private set; }

        public SessionSettingsConfiguration SessionSettingsConfiguration { get; private set; }

        public MemoryRangeConfiguration MemoryRangeConfiguration { get; private set; }

        public ViewsConfiguration ViewsConfiguration { get; private set; }

        public TimeZoneConfiguration TimeZoneConfiguration { get; private set; }

        public override bool ReopenRequired
        {
            get { return _timeZoneChanged; }
        }

        public override void OnInit()
        {
            ViewName = ResourceService.GetString("ClientConfigurationConfigurationWindowGeneralSettings");
            ViewIcon = "Images/GeneralPage.png";
        }

        /// <summary>
        /// Unhooks the sections shown before, so each handler is attached once.
        /// </summary>
        public override void Refresh()
        {
            foreach (var section in _sections)
            {
                section.PropertyChanged -= SectionPropertyChanged;
            }
            _sections.Clear();
            _timeZoneChanged = false;

            UILocalizationConfiguration = ConfigurationHelper.UILocalizationConfiguration;
            FileSystemDumpConfiguration = ConfigurationHelper.FileSystemDumpConfiguration;
            CSVExportConfiguration = ConfigurationHelper.CSVExportConfiguration;
            UfdConfiguration = ConfigurationHelper.UfdConfiguration;
            SessionSettingsConfiguration = ConfigurationHelper.SessionSettingsConfiguration;
            MemoryRangeConfiguration = ConfigurationHelper.MemoryRangeConfiguration;
            ViewsConfiguration = ConfigurationHelper.ViewsConfiguration;
            TimeZoneConfiguration = ConfigurationHelper.TimeZoneConfiguration;

            _sections.AddRange(new ConfigurationSection[]
                {
                    UILocalizationConfiguration, FileSystemDumpConfiguration, CSVExportConfiguration, UfdConfiguration,
                    SessionSettingsConfiguration, MemoryRangeConfiguration, ViewsConfiguration, TimeZoneConfiguration
                });
            foreach (var section in _sections)
            {
                section.PropertyChanged += SectionPropertyChanged;
            }
            OnPropertyChanged(string.Empty);
        }

        private void SectionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsDirty = true;
            if (sender == UILocalizationConfiguration)
            {
                RestartRequired = true;
            }
            else if (sender == ViewsConfiguration)
            {
                CloseTabRequired = true;
            }
            else if (sender == TimeZoneConfiguration)
            {
                _timeZoneChanged = true;
            }
        }

        public override bool SavePage()
        {
            foreach (var section in _sections)
            {
                section.Save();
            }
            _timeZoneChanged = false;
            return true;
        }

        public override void Cancel()
        {
            foreach (var section in _sections)
            {
                section.UndoChanges();
            }
            RestartRequired = false;
            CloseTabRequired = false;
            _timeZoneChanged = false;
        }
    }
}
