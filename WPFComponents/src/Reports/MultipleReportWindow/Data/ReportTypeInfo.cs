/*
 * Wraps one report, found through ReportService from its ReportInfoAttribute, for the
 * multiple-report window, and tracks whether its options have been edited. The constructor calls
 * FillConfigs, which keeps each option's default value as text, applies the defaults saved in the
 * ReportConfiguration section, and records those loaded values. IsDirty compares the current
 * option values with that record, and SaveConfigs writes the values to ReportDefaultConfig and
 * then refreshes the record. Each option is keyed by its DbKey, or by its Name when DbKey is
 * empty, and values are compared as strings with null read as "".
 */
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Utils.WPF.MVVM;
using Helpers.Config;
using Logic.Services.Reports;
using ReportBase;
using Services.Configuration;

namespace WPFComponents.Reports.MultipleReportWindow.Data
{
    public class ReportTypeInfo : BaseVM
    {
        private Dictionary<string, string> _originalValues;
        /// <summary>
        /// Resolved when the field is initialized, which happens before the constructor body runs,
        /// so FillConfigs can already use it.
        /// </summary>
        private readonly ReportService _reportService = ServiceManager.Get<ReportService>();

        public ReportTypeInfo(ReportInfoAttribute attribute)
        {
            // Must be set before FillConfigs, which passes it to GetReport and later copies it
            // onto the report instance.
            ReportAttribute = attribute;
            _originalValues = new Dictionary<string, string>();
            FillConfigs();
        }

        private void FillConfigs()
        {
            var report = _reportService.GetReport(ReportAttribute);
            var name = report.GetType().Name;
            // Saved defaults are looked up by the report's runtime type name, not by the
            // attribute.
            var savedConfigOptions = ConfigurationService.GetSection<ReportConfiguration>().ReportDefaults[name];

            // store the original values
            foreach (var configOption in report)
            {
                // Records the report's own values before any saved values are applied. Two options
                // with the same key make Dictionary.Add throw.
                _originalValues.Add(string.IsNullOrEmpty(configOption.DbKey) ? configOption.Name : configOption.DbKey, configOption.Value == null ? "" : configOption.Value.ToString());
            }

            foreach (var savedConfigOption in savedConfigOptions)
            {
                var configletName = savedConfigOption;
                var isKeyEmpty = string.IsNullOrEmpty(configletName.DbKey);
                // An option with an empty DbKey is matched by Name alone, so a report option that
                // has a DbKey but the same Name can also match.
                var configletInReport = isKeyEmpty
                    ? report.FirstOrDefault(opt => opt.Name == configletName.Name)
                    : report.FirstOrDefault(opt => opt.DbKey == configletName.DbKey);
                if (configletInReport != null)
                {
                    configletInReport.Value = savedConfigOption.Value;
                    string name2 = isKeyEmpty ? configletInReport.Name : configletInReport.DbKey;
                    // Updating the record with the loaded value means a freshly loaded report is
                    // not dirty. For example, a default of 10 with a saved value of 20 is recorded
                    // as "20".
                    if (_originalValues.ContainsKey(name2))
                    {
                        _originalValues[name2] = configletInReport.Value == null ? "" : configletInReport.Value.ToString();
                    }
                }
            }

            ReportInstance = report;
            ReportInstance.ReportInfo = ReportAttribute;
        }
        /// <summary>
        /// Save options for next time (to app.config)
        /// </summary>
        public void SaveConfigs()
        {
            // Entries are built from the report's type. Only report options that have a matching
            // entry are copied, and others are skipped.
            var storageScheme = new ReportDefaultConfig(ReportInstance.GetType());

            foreach (var configOption in ReportInstance)
            {
                var configOption1 = configOption;
                // Matching here uses DbKey, or Name when DbKey is empty, as loading does.
                var savedConfiglet = string.IsNullOrEmpty(configOption1.DbKey)
                    ? storageScheme.FirstOrDefault(i => string.IsNullOrEmpty(i.DbKey) && i.Name == configOption1.Name)
                    : storageScheme.FirstOrDefault(i => i.DbKey == configOption1.DbKey);

                if (savedConfiglet != null)
                {
                    savedConfiglet.Value = configOption.Value;
                }
            }

            storageScheme.Update();
            storageScheme.Save();

            // Refreshing the record after the save makes IsDirty return false until the next edit.
            // Keys that are not in the record are not added.
            foreach (var configOption in ReportInstance)
            {
                var name = string.IsNullOrEmpty(configOption.DbKey) ? configOption.Name : configOption.DbKey;
                if (_originalValues.ContainsKey(name))
                {
                    _originalValues[name] = configOption.Value == null ? "" : configOption.Value.ToString();
                }
            }
        }

        /// <summary>
        /// True when any option's key is not in the record or its text differs from it. A value of
        /// 5 matches "5", and null matches "".
        /// </summary>
        public bool IsDirty
        {
            get
            {
                foreach (var configOption in ReportInstance)
                {
                    var name = string.IsNullOrEmpty(configOption.DbKey) ? configOption.Name : configOption.DbKey;
                    if (!_originalValues.ContainsKey(name))
                    {
                        return true;
                    }
                    var original = _originalValues[name];
                    if (original != (configOption.Value == null ? "" : configOption.Value.ToString()))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        #region Properties


        /// <summary>
        /// Holds All Attributes for the report
        /// </summary>
        public ReportInfoAttribute ReportAttribute { get; private set; }

        /// <summary>
        /// The Real Report Instance
        /// </summary>
        public Report ReportInstance { get; private set; }

        private bool _active;

        /// <summary>
        /// Should the report be activated?
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set
            {
                // Skipping equal values avoids raising PropertyChanged when nothing changed.
                if (_active == value)
                    return;

                _active = value;
                OnPropertyChanged("Active");
            }
        }

        /// <summary>
        /// Returns report name
        /// </summary>
        public string Name
        {
            get { return ReportAttribute.Name; }
        }


        private bool _isOldVersion;
        #endregion
    }

    /// <summary>
    /// Turns on HasTimeLineModels for every instance as it is built.
    /// </summary>
    public class TimeLineGroupInfo : SetGroupInfo
    {
        public TimeLineGroupInfo()
        {
            HasTimeLineModels = true;
        }
    }
}
