using Helpers.Config;

namespace ReportBase
{
    /// <summary>
    /// An option of a report, e.g. whether an HTML report is split into pages. Until a value is
    /// set, its value is its default.
    /// </summary>
    public class ConfigOption : IConfigOption
    {
        private object _value;
        private bool _isValueSet;

        public ConfigOption(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The caption shown for the option.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The key the option is stored under: the key of the report's ConfigurationOptions entry.
        /// </summary>
        public string DbKey { get; set; }

        public string Description { get; set; }

        public object DefaultValue { get; set; }

        public object Value
        {
            get { return _isValueSet ? _value : DefaultValue; }
            set
            {
                _value = value;
                _isValueSet = true;
            }
        }
    }
}
