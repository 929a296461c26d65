using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Services.Configuration;

namespace Helpers.Config
{
    /// <summary>
    /// The saved defaults of one report type's options, read from the ReportDefaults of the report
    /// configuration, which keeps them under the report type's name. Each option of the report
    /// appears once, with its saved default or, when none is saved yet, the report's own value.
    /// Update writes the edited values to the configuration; Save stores it.
    /// </summary>
    public class ReportDefaultConfig : IEnumerable<DefaultConfigOption>
    {
        private readonly ReportConfiguration _configuration;
        private readonly string _reportType;
        private readonly List<DefaultConfigOption> _options = new List<DefaultConfigOption>();

        public ReportDefaultConfig(Type reportType)
        {
            _configuration = ConfigurationService.GetSection<ReportConfiguration>();
            _reportType = reportType.Name;

            // Read from the list itself: the collection's by-type index keeps the settings it held
            // before the section was read again from the settings store.
            var saved = _configuration.ReportDefaults.Where(c => c.ReportType == _reportType).ToList();
            foreach (var option in GetReportOptions(reportType))
            {
                var reportOption = option;
                // A setting saved without a key (the old form) belongs to the option of that
                // caption; any other belongs to the option of its key.
                var configlet = saved.FirstOrDefault(c => c.IsOldVersion ? c.Name == reportOption.Name : c.DbKey == reportOption.DbKey);
                if (configlet != null)
                {
                    _options.Add(new DefaultConfigOption(option, configlet, configlet.Value));
                }
                else
                {
                    var valueType = option.Value == null ? typeof(string) : option.Value.GetType();
                    configlet = new ReportDefaultConfiglet(valueType, option.Name, _reportType) { DbKey = option.DbKey };
                    _options.Add(new DefaultConfigOption(option, configlet, option.Value));
                }
            }
        }

        /// <summary>
        /// The options of a report of the given type: those that a new instance lists.
        /// </summary>
        private static IEnumerable<IConfigOption> GetReportOptions(Type reportType)
        {
            if (reportType.IsAbstract || reportType.GetConstructor(Type.EmptyTypes) == null)
            {
                return Enumerable.Empty<IConfigOption>();
            }

            var report = Activator.CreateInstance(reportType) as IEnumerable;
            return report == null ? Enumerable.Empty<IConfigOption>() : report.OfType<IConfigOption>().ToList();
        }

        /// <summary>
        /// Writes each option's value to its stored setting, adding the settings saved for the
        /// first time.
        /// </summary>
        public void Update()
        {
            foreach (var option in _options)
            {
                option.Configlet.Value = option.Value;
                if (!_configuration.ReportDefaults.Contains(option.Configlet))
                {
                    _configuration.ReportDefaults.Add(option.Configlet);
                }
            }
        }

        public void Save()
        {
            _configuration.Save();
        }

        public IEnumerator<DefaultConfigOption> GetEnumerator()
        {
            return _options.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
