using System.Collections.ObjectModel;
using Services.Configuration;

namespace ReportBase
{
    /// <summary>
    /// A named line of a report's case information, e.g. the examiner's name. EnteredValues holds
    /// the values entered before, most recent first, to offer them again.
    /// </summary>
    public class AdditionalField
    {
        public AdditionalField(string name, string value)
        {
            Name = name;
            Value = value;
            DefaultValue = value;
        }

        public string Name { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// The value the field was made with.
        /// </summary>
        public string DefaultValue { get; private set; }

        public bool IsDefaultValue
        {
            get { return Value == DefaultValue; }
        }

        public ObservableCollection<string> EnteredValues { get; set; }

        public bool IsSystem { get; set; }

        public bool Required { get; set; }

        public AdditionalFieldType FieldType { get; set; }

        public bool MultipleLines { get; set; }
    }
}
