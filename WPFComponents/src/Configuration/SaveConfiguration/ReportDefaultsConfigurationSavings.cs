using System;
using System.Collections.Generic;

namespace WPFComponents.Configuration.SaveConfiguration
{
    /// <summary>
    /// Serializable snapshot of the default report options.
    /// </summary>
    [Serializable]
    public class ReportDefaultsConfigurationSavings
    {
        public List<ReportDefaultConfigletSavings> ReportDefaultConfigletSavings { get; set; }
    }

    /// <summary>
    /// One default option of one report type; the value is kept as text and read back through the
    /// converter of the type named by ValueType.
    /// </summary>
    [Serializable]
    public class ReportDefaultConfigletSavings
    {
        public string Name { get; set; }

        public string Key { get; set; }

        public string ReportType { get; set; }

        /// <summary>
        /// Assembly-qualified name of the value's type.
        /// </summary>
        public string ValueType { get; set; }

        public string StringValue { get; set; }

        public string Value { get; set; }
    }
}
