using Components.HexView;
using DataFilesConfig.DataFiles;
using Logic.Services.ImageVerify;
using Logic.Services.StartupInitializations;
using Logic.Services.TimeZone;
using Logic.Sessions;
using Microsoft.Win32;
using Services.Configuration;
using Services.FileSystemDump;
using Services.UILocalization;
using TableExport;
using WPFComponents.Configuration.SaveConfiguration;
using WPFComponents.DataDisplay.Hex.HexView;

namespace WPFComponents.ConfigurationSettings.ViewModels
{
    /// <summary>
    /// The configuration sections the settings pages edit, each the one instance that
    /// ConfigurationService holds for its type, and the saving of all of them to the
    /// configuration database or to a configuration file of the user's choice.
    /// </summary>
    public static class ConfigurationHelper
    {
        private const string ConfigurationFileFilter = "Configuration file (*.cnf)|*.cnf";

        public static HexDataViewConfiguration HexDataViewConfiguration
        {
            get { return ConfigurationService.GetSection<HexDataViewConfiguration>(); }
        }

        public static HexDataDisplayerConfiguration HexDataDisplayerConfiguration
        {
            get { return ConfigurationService.GetSection<HexDataDisplayerConfiguration>(); }
        }

        public static ViewsConfiguration ViewsConfiguration
        {
            get { return ConfigurationService.GetSection<ViewsConfiguration>(); }
        }

        public static DataFilesConfiguration DataFilesConfiguration
        {
            get { return ConfigurationService.GetSection<DataFilesConfiguration>(); }
        }

        public static ReportConfiguration ReportConfiguration
        {
            get { return ConfigurationService.GetSection<ReportConfiguration>(); }
        }

        public static CSVExportConfiguration CSVExportConfiguration
        {
            get { return ConfigurationService.GetSection<CSVExportConfiguration>(); }
        }

        public static FileSystemDumpConfiguration FileSystemDumpConfiguration
        {
            get { return ConfigurationService.GetSection<FileSystemDumpConfiguration>(); }
        }

        public static TimeZoneConfiguration TimeZoneConfiguration
        {
            get { return ConfigurationService.GetSection<TimeZoneConfiguration>(); }
        }

        public static PostChainPluginsConfiguration PostChainPluginsConfiguration
        {
            get { return ConfigurationService.GetSection<PostChainPluginsConfiguration>(); }
        }

        public static MemoryRangeConfiguration MemoryRangeConfiguration
        {
            get { return ConfigurationService.GetSection<MemoryRangeConfiguration>(); }
        }

        public static SessionSettingsConfiguration SessionSettingsConfiguration
        {
            get { return ConfigurationService.GetSection<SessionSettingsConfiguration>(); }
        }

        public static UILocalizationConfiguration UILocalizationConfiguration
        {
            get { return ConfigurationService.GetSection<UILocalizationConfiguration>(); }
        }

        public static UfdConfiguration UfdConfiguration
        {
            get { return ConfigurationService.GetSection<UfdConfiguration>(); }
        }

        /// <summary>
        /// Writes every changed section to the configuration database in one transaction.
        /// </summary>
        public static void SaveAllConfigurations()
        {
            ConfigurationService.Save();
        }

        /// <summary>
        /// Asks for a file and writes the current settings to it; nothing is written when the user
        /// cancels.
        /// </summary>
        public static void SaveConfiguration()
        {
            var dialog = new SaveFileDialog
            {
                Filter = ConfigurationFileFilter,
                Title = Common.Resources.ResourceService.GetString("PresentationConfigurationConfigurationWindowSaveConfiguration")
            };
            if (dialog.ShowDialog() == true)
            {
                SaveConfigurationManager.SaveCurrentSettings(dialog.FileName);
            }
        }

        /// <summary>
        /// Asks for a configuration file and applies and saves the settings it holds. Returns
        /// false when the user cancels; a file that cannot be read is logged and changes nothing.
        /// </summary>
        public static bool LoadConfiguration()
        {
            var dialog = new OpenFileDialog
            {
                Filter = ConfigurationFileFilter,
                CheckFileExists = true,
                Title = Common.Resources.ResourceService.GetString("PresentationConfigurationConfigurationWindowLoadConfiguration")
            };
            if (dialog.ShowDialog() != true)
            {
                return false;
            }
            SaveConfigurationManager.LoadConfigurationSettings(dialog.FileName);
            return true;
        }
    }
}
