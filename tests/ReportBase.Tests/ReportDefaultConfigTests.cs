using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Helpers.Config;
using Services.Configuration;
using Xunit;

namespace ReportBase.Tests
{
    public class ReportDefaultConfigTests
    {
        /// <summary>
        /// A report with two options, as the report writers list theirs.
        /// </summary>
        public class SampleReport : IEnumerable<ConfigOption>
        {
            private readonly List<ConfigOption> _options = new List<ConfigOption>
                {
                    new ConfigOption("Split into pages") { DbKey = "SplitHtml", DefaultValue = false },
                    new ConfigOption("Placeholder") { DbKey = "Placeholder", DefaultValue = "." }
                };

            public IEnumerator<ConfigOption> GetEnumerator()
            {
                return _options.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        public class OtherReport : SampleReport
        {
        }

        public ReportDefaultConfigTests()
        {
            TestEnvironment.Ensure();
        }

        private static object ValueOf(ReportDefaultConfig config, string dbKey)
        {
            return config.Single(o => o.DbKey == dbKey).Value;
        }

        [Fact]
        public void DefaultsComeFromTheReportUntilSavedThenFromTheSettings()
        {
            var config = new ReportDefaultConfig(typeof(SampleReport));
            Assert.Equal(new[] { "Split into pages", "Placeholder" }, config.Select(o => o.Name));
            Assert.Equal(false, ValueOf(config, "SplitHtml"));
            Assert.Equal(".", ValueOf(config, "Placeholder"));

            config.Single(o => o.DbKey == "SplitHtml").Value = true;
            config.Update();
            config.Save();

            // Read back from the settings store, under the report type's name.
            var stored = new ReportConfiguration();
            stored.InitializeProperties(true);
            var saved = stored.ReportDefaults.Single(c => c.ReportType == "SampleReport" && c.DbKey == "SplitHtml");
            Assert.Equal(true, saved.Value);

            var again = new ReportDefaultConfig(typeof(SampleReport));
            Assert.Equal(true, ValueOf(again, "SplitHtml"));
            Assert.Equal(".", ValueOf(again, "Placeholder"));

            // Updating twice stores each setting once.
            again.Update();
            again.Update();
            Assert.Equal(2, ConfigurationService.GetSection<ReportConfiguration>().ReportDefaults.Count(c => c.ReportType == "SampleReport"));
        }

        [Fact]
        public void ASettingSavedWithoutKeyBelongsToTheOptionOfItsCaption()
        {
            var section = ConfigurationService.GetSection<ReportConfiguration>();
            section.ReportDefaults.Add(new ReportDefaultConfiglet(typeof(string), "Placeholder", "OtherReport") { Value = "#" });

            var config = new ReportDefaultConfig(typeof(OtherReport));
            Assert.Equal("#", ValueOf(config, "Placeholder"));
            Assert.Equal(false, ValueOf(config, "SplitHtml"));
        }

        [Fact]
        public void ATypeThatCannotBeMadeHasNoOptions()
        {
            Assert.Empty(new ReportDefaultConfig(typeof(Report)));
            Assert.Empty(new ReportDefaultConfig(typeof(string)));
        }
    }
}
