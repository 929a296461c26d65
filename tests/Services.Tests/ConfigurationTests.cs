using System;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Threading;
using Services.Configuration;
using Services.Configuration.Interprocess;
using Xunit;

namespace Services.Tests
{
    public class ConfigurationTests
    {
        public ConfigurationTests()
        {
            TestEnvironment.Ensure();
        }

        private static long CountRows(string section)
        {
            using (var connection = new SQLiteConnection("Data Source=" + SettingsContext.GetPath()))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT COUNT(*) FROM settings WHERE Section = @section";
                    command.Parameters.AddWithValue("@section", section);
                    return (long)command.ExecuteScalar();
                }
            }
        }

        [Fact]
        public void SavedSectionsAreReadBackFromTheSettingsFile()
        {
            var views = ConfigurationService.GetSection<ViewsConfiguration>();
            views.AnalyticsPhoneDigits = 9;
            views.OfflineMapHost = "maps.old:80";
            views.ShowCloudPromotion = false;
            views.TranslationLanguage = CultureInfo.GetCultureInfo("de");
            Assert.True(views.IsDirty);
            ConfigurationService.Save();
            Assert.False(views.IsDirty);
            views.OfflineMapHost = "maps.test:8081";
            ConfigurationService.Save();

            var stored = new ViewsConfiguration();
            stored.InitializeProperties(true);
            Assert.Equal(9, stored.AnalyticsPhoneDigits);
            Assert.Equal("maps.test:8081", stored.OfflineMapHost);
            Assert.False(stored.ShowCloudPromotion);
            Assert.True(stored.RemoveGarbage);
            Assert.Equal("de", stored.TranslationLanguage.Name);
            // Each save replaces the section's rows: one row per saved property, however often it
            // is saved.
            Assert.Equal(11, CountRows("Views"));

            // An unsaved change is dropped by UndoChanges, and the next GetSection reads the stored
            // value again.
            views.AnalyticsPhoneDigits = 3;
            views.UndoChanges();
            Assert.Equal(9, ConfigurationService.GetSection<ViewsConfiguration>().AnalyticsPhoneDigits);
        }

        [Fact]
        public void ConfigletListsComeBackWithTheirValuesInTheirOrder()
        {
            var report = ConfigurationService.GetSection<ReportConfiguration>();
            // Nothing stored yet: the built-in template fields.
            Assert.Equal(new[] { ReportConfiguration.ExaminerName, ReportConfiguration.Department, ReportConfiguration.Location },
                report.AddtionalFields.Select(f => f.Name));

            report.AddtionalFields.Clear();
            report.AddtionalFields.Add(new AdditionalFieldConfiglet { Name = "Zeta", Required = true, FieldType = AdditionalFieldType.Notes, Options = "a;b" });
            report.AddtionalFields.Add(new AdditionalFieldConfiglet { Name = "Alpha", IsList = true, FieldType = AdditionalFieldType.CaseName });
            report.AddtionalFields.Add(new AdditionalFieldConfiglet { Name = "Mid", DefaultValue = "none" });
            ConfigurationService.Save();

            var stored = new ReportConfiguration();
            stored.InitializeProperties(true);
            Assert.Equal(new[] { "Zeta", "Alpha", "Mid" }, stored.AddtionalFields.Select(f => f.Name));
            Assert.True(stored.AddtionalFields[0].Required);
            Assert.Equal(AdditionalFieldType.Notes, stored.AddtionalFields[0].FieldType);
            Assert.Equal("a;b", stored.AddtionalFields[0].Options);
            Assert.True(stored.AddtionalFields[1].IsList);
            Assert.Null(stored.AddtionalFields[1].Options);
            Assert.Equal("none", stored.AddtionalFields[2].DefaultValue);
            Assert.Equal(AdditionalFieldType.None, stored.AddtionalFields[2].FieldType);
        }

        [Fact]
        public void ReloadedReportDefaultsAreGroupedOnceByTheirReportType()
        {
            var report = new ReportConfiguration();
            report.InitializeProperties(true);
            report.ReportDefaults.Add(new ReportDefaultConfiglet(typeof(bool), "IncludeImages", "PDF") { DbKey = "IncludeImages", Value = true });
            report.ReportDefaults.Add(new ReportDefaultConfiglet(typeof(int), "MaxRows", "Excel") { DbKey = "MaxRows", Value = 500 });
            report.Save();

            // A second load of the same section, as after a change made by another process.
            var stored = new ReportConfiguration();
            stored.InitializeProperties(true);
            stored.InitializeProperties(true);
            var pdf = stored.ReportDefaults["PDF"].Single();
            Assert.Equal("IncludeImages", pdf.Name);
            Assert.Equal(true, pdf.Value);
            Assert.Same(stored.ReportDefaults.Single(c => c.ReportType == "Excel"), stored.ReportDefaults["Excel"].Single());
        }

        [Fact]
        public void AChangeAnnouncedByAnotherProcessReloadsTheCachedSections()
        {
            InterProcessConfigurationService.Initialize();
            var views = ConfigurationService.GetSection<ViewsConfiguration>();
            int changed = views.AnalyticsPhoneDigits + 1;

            // The other process writes the settings file and sets the shared event.
            var other = new ViewsConfiguration();
            other.InitializeProperties(true);
            other.AnalyticsPhoneDigits = changed;
            other.Save();
            Assert.NotEqual(changed, views.AnalyticsPhoneDigits);

            var reloaded = new ManualResetEventSlim();
            Action hook = () => reloaded.Set();
            ConfigurationService.OnConfigurationUpdatedExternallyEvent += hook;
            try
            {
                // This process ignores the shared event for 100 ms after its own saves; the signal
                // is sent after that window.
                Thread.Sleep(300);
                using (var signal = new EventWaitHandle(false, EventResetMode.ManualReset, "ConfigChangeEvent"))
                {
                    signal.Set();
                    Assert.True(reloaded.Wait(TimeSpan.FromSeconds(10)));
                    signal.Reset();
                }
            }
            finally
            {
                ConfigurationService.OnConfigurationUpdatedExternallyEvent -= hook;
            }

            Assert.Equal(changed, views.AnalyticsPhoneDigits);
            Assert.False(views.IsDirty);
        }
    }
}
