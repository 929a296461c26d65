using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Common.Resources;
using Services.Configuration;

namespace ReportBase
{
    /// <summary>
    /// An additional report field (case information such as the examiner's name) as the settings
    /// pages edit it: a field with a default value, or a list field whose value is picked from
    /// Options. A field needs a name to be valid. Options are stored in the setting one per line.
    /// </summary>
    public class AdditionalFieldItem : INotifyPropertyChanged, IDataErrorInfo
    {
        private const char OptionSeparator = '\n';

        private string _name;
        private bool _required;
        private bool _isList;
        private string _defaultValue;

        public AdditionalFieldItem()
            : this(new AdditionalFieldConfiglet { FieldType = AdditionalFieldType.String })
        {
        }

        public AdditionalFieldItem(AdditionalFieldConfiglet configlet)
        {
            _name = configlet.Name;
            _required = configlet.Required;
            _isList = configlet.IsList;
            _defaultValue = configlet.DefaultValue;
            FieldType = configlet.FieldType;
            IsSystem = configlet.IsSystem;
            LocalizedKey = configlet.LocalizedKey;
            MultipleLines = configlet.MultipleLines;

            var options = string.IsNullOrEmpty(configlet.Options)
                              ? new string[0]
                              : configlet.Options.Split(new[] { OptionSeparator }, StringSplitOptions.RemoveEmptyEntries);
            Options = new ObservableCollection<string>(options);
            Options.CollectionChanged += (sender, e) => OnPropertyChanged("Options");
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
                OnPropertyChanged("IsValid");
            }
        }

        public bool Required
        {
            get { return _required; }
            set
            {
                _required = value;
                OnPropertyChanged("Required");
            }
        }

        public bool IsList
        {
            get { return _isList; }
            set
            {
                _isList = value;
                OnPropertyChanged("IsList");
            }
        }

        public string DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                _defaultValue = value;
                OnPropertyChanged("DefaultValue");
            }
        }

        /// <summary>
        /// The values a list field offers.
        /// </summary>
        public ObservableCollection<string> Options { get; private set; }

        public AdditionalFieldType FieldType { get; private set; }

        public bool IsSystem { get; private set; }

        public string LocalizedKey { get; private set; }

        public bool MultipleLines { get; private set; }

        public bool IsValid
        {
            get { return string.IsNullOrEmpty(Error); }
        }

        /// <summary>
        /// The setting that stores this field.
        /// </summary>
        public AdditionalFieldConfiglet ToConfiglet()
        {
            return new AdditionalFieldConfiglet
                {
                    Name = Name,
                    Required = Required,
                    IsList = IsList,
                    DefaultValue = DefaultValue,
                    Options = string.Join(OptionSeparator.ToString(), Options.ToArray()),
                    FieldType = FieldType,
                    IsSystem = IsSystem,
                    LocalizedKey = LocalizedKey,
                    MultipleLines = MultipleLines
                };
        }

        #region IDataErrorInfo

        public string Error
        {
            get { return this["Name"]; }
        }

        public string this[string columnName]
        {
            get
            {
                if (columnName == "Name" && string.IsNullOrWhiteSpace(Name))
                {
                    return ResourceService.GetString("ReportBaseAdditionalFieldItemDataError");
                }
                return string.Empty;
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
