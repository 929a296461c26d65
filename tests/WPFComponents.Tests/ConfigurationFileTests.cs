using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Services.Application;
using Services.Configuration;
using TableExport;
using WPFComponents.Configuration.SaveConfiguration;
using WPFComponents.ConfigurationSettings.ViewModels;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;

namespace WPFComponents.Tests
{
    public class ConfigurationFileTests
    {
        // The settings database lives in the user's application data folder: a fresh one per run.
        private static readonly string Root = ProgramInstallation.Create();

        static ConfigurationFileTests()
        {
            // The full program, not the reader edition: its default post-chain plug-ins.
            ServiceManager.Register(() => new ApplicationService(false));
            // As at the program's start: with no language chosen at setup, the UI language is English.
            ConfigurationHelper.UILocalizationConfiguration.LoadLanguageFromSetupFile();
        }

        [Fact]
        public void SettingsSavedToAConfigurationFileAreRestoredAndStoredWhenItIsLoaded()
        {
            var views = ConfigurationHelper.ViewsConfiguration;
            var csv = ConfigurationHelper.CSVExportConfiguration;
            var reportDefaults = ConfigurationHelper.ReportConfiguration.ReportDefaults;
            views.AnalyticsPhoneDigits = 8;
            csv.Separator = CSVSeparator.Tab;
            reportDefaults.Add(new ReportDefaultConfiglet(typeof(int), "MaxRows", "Excel") { DbKey = "MaxRows", Value = 500 });
            ConfigurationHelper.SaveAllConfigurations();
            string file = Path.Combine(Root, "settings.cnf");
            SaveConfigurationManager.SaveCurrentSettings(file);

            views.AnalyticsPhoneDigits = 3;
            csv.Separator = CSVSeparator.Comma;
            reportDefaults.Clear();
            reportDefaults.Add(new ReportDefaultConfiglet(typeof(int), "MaxRows", "Excel") { DbKey = "MaxRows", Value = 20 });
            ConfigurationHelper.SaveAllConfigurations();

            SaveConfigurationManager.LoadConfigurationSettings(file);

            Assert.Equal(8, ConfigurationHelper.ViewsConfiguration.AnalyticsPhoneDigits);
            Assert.Equal(CSVSeparator.Tab, ConfigurationHelper.CSVExportConfiguration.Separator);
            // The report defaults are replaced, so the report type finds only the loaded one.
            Assert.Equal(500, reportDefaults["Excel"].Single().Value);
            // Loading also writes the settings to the database.
            var stored = new ViewsConfiguration();
            stored.InitializeProperties(true);
            Assert.Equal(8, stored.AnalyticsPhoneDigits);
        }

        [Fact]
        public void AdditionalFieldsKeepTheirTypeAndSystemFlagWhenAConfigurationFileIsLoaded()
        {
            var fields = ConfigurationHelper.ReportConfiguration.AddtionalFields;
            fields.Clear();
            fields.Add(new AdditionalFieldConfiglet { Name = "Examiner", FieldType = AdditionalFieldType.ExaminerName, IsSystem = true });
            ConfigurationHelper.SaveAllConfigurations();
            string file = Path.Combine(Root, "fields.cnf");
            SaveConfigurationManager.SaveCurrentSettings(file);
            fields.Clear();
            ConfigurationHelper.SaveAllConfigurations();

            SaveConfigurationManager.LoadConfigurationSettings(file);

            var loaded = ConfigurationHelper.ReportConfiguration.AddtionalFields.Single();
            Assert.Equal("Examiner", loaded.Name);
            Assert.Equal(AdditionalFieldType.ExaminerName, loaded.FieldType);
            Assert.True(loaded.IsSystem);
        }

        [Fact]
        public void AConfigurationFileHoldingATypeThatIsNotSavedIsRefusedAndChangesNoSetting()
        {
            var views = ConfigurationHelper.ViewsConfiguration;
            views.AnalyticsPhoneDigits = 8;
            ConfigurationHelper.SaveAllConfigurations();
            string file = Path.Combine(Root, "other.cnf");
            SaveConfigurationManager.SaveCurrentSettings(file);
            // The same file, with one post-chain plug-in entry of a type that the program does not save.
            var formatter = new BinaryFormatter();
            SavedConfiguration saved;
            using (var stream = File.OpenRead(file))
            {
                formatter.Deserialize(stream);
                saved = (SavedConfiguration)formatter.Deserialize(stream);
            }
            saved.PostChainPluginsConfigurationSavings.PostChainPluginConfigletsSavings.Add(new OtherPluginEntry());
            using (var stream = File.Create(file))
            {
                formatter.Serialize(stream, 1);
                formatter.Serialize(stream, saved);
            }
            views.AnalyticsPhoneDigits = 3;
            ConfigurationHelper.SaveAllConfigurations();

            SaveConfigurationManager.LoadConfigurationSettings(file);

            Assert.Equal(3, ConfigurationHelper.ViewsConfiguration.AnalyticsPhoneDigits);
        }

        [Serializable]
        public class OtherPluginEntry : IPostChainPluginConfigletSavings
        {
        }
    }
}
