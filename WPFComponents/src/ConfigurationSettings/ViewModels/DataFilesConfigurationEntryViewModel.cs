/*
 * Holds one data-file configuration entry for a WPF settings page, raising change notifications
 * and validating itself through IDataErrorInfo. The indexer runs the checks and records or clears
 * a message for each property in a dictionary. Error and IsValid read only that dictionary, so
 * they cover just the properties the indexer has been asked about. Changes to the signature
 * collection or to Extensions re-run the DataSignatures check so its stored message stays current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;

using Common.Resources;

namespace WPFComponents.ConfigurationSettings.ViewModels
{
    public class DataFilesConfigurationEntryViewModel : IDataErrorInfo, INotifyPropertyChanged
    {
        public DataFilesConfigurationEntryViewModel()
        {
            Id = System.Guid.NewGuid();
            Description = string.Empty;
            DataSignatures = new ObservableCollection<DataFilesConfig.DataSignature.DataSignatureDescriptor>();
            // Any add, remove or reset of signatures also notifies the Extensions and count-text
            // bindings, since both depend on the collection, and then re-validates.
            DataSignatures.CollectionChanged += (o, e) => 
            {
                OnPropertyChanged("DataSignatures");
                OnPropertyChanged("Extensions");
                OnPropertyChanged("DataSignaturesDescription");

                // The indexer is called only to update the stored errors; the returned message is
                // not used.
                var error = this["DataSignatures"];
            };
        }

        #region Properties

        bool _isActive = false;
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                if (_isActive == value)
                    return;

                _isActive = value;
                OnPropertyChanged("IsActive");
            }
        }

        string _description;
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description == value)
                    return;

                _description = value;
                OnPropertyChanged("Description");
            }
        }

        string _tagsAs;
        public string TagAs
        {
            get
            {
                return _tagsAs;
            }
            set
            {
                if (_tagsAs == value)
                    return;

                _tagsAs = value;
                OnPropertyChanged("TagAs");
            }
        }

        string _extensions;
        public string Extensions
        {
            get
            {
                return _extensions;
            }
            set
            {
                if (_extensions == value)
                    return;

                _extensions = value;
                OnPropertyChanged("Extensions");
                // Extensions only matters when no signatures are selected, so the message stored
                // under the DataSignatures key is refreshed here as well.
                var error = this["DataSignatures"];
            }
        }
        public ObservableCollection<DataFilesConfig.DataSignature.DataSignatureDescriptor> DataSignatures { get; private set; }
        public string DataSignaturesDescription
        {
            get
            {
                // Substitutes the current count into a resource template, for example 3 when three
                // signatures are selected.
                return string.Format(ResourceService.GetString("ClientConfigurationDataFilesConfigurationPageSignaturesCount"), DataSignatures.Count);
            }
        }
        
        [Browsable(false)]
        public System.Guid Id { get; set; }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Keyed by property name, holding the latest failure message for each property; a key is
        /// removed once its check passes.
        /// </summary>
        readonly Dictionary<string, string> _errors = new Dictionary<string, string>();

        public string this[string columnName]
        {
            get
            {
                string result = null;

                // Extensions and DataSignatures share one rule. With at least one signature the
                // entry passes whatever the extensions are. With none, Extensions must be
                // non-empty and every semicolon-separated part must pass CheckExtension. For
                // example, "*.txt;;*.log" splits into two valid parts, while "*.txt;doc" fails on
                // "doc".
                if ((columnName == "Extensions") || (columnName == "DataSignatures"))
                {
                    if (!(DataSignatures.Any()))
                        if (string.IsNullOrEmpty(Extensions) == true)
                            result = ResourceService.GetString("ClientConfigurationSelectSignature");
                        else
                        {
                            string[] extensions = Extensions.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                            if (extensions.Any(value => CheckExtension(value) == false))
                                result = ResourceService.GetString("ClientConfigurationInvalidExtensionSpecified");
                        }
                }
                else if (columnName == "TagAs")
                {
                    // A null or empty tag is an error.
                    if (String.IsNullOrEmpty(TagAs))
                        result = ResourceService.GetString("ClientConfigurationInvalidTagAsSpecified");
                }

                // Storing or removing under the requested name keeps Error and IsValid in step
                // with the latest check.
                if (result == null)
                {
                    if (_errors.ContainsKey(columnName))
                        _errors.Remove(columnName);
                }
                else
                    _errors[columnName] = result;
                // Raised on every lookup, even when the outcome is unchanged.
                OnPropertyChanged("IsValid");
                return result;
            }
        }

        /// <summary>
        /// Returns the recorded messages one per line, or null when none are recorded.
        /// </summary>
        public string Error
        {
            get
            {
                if (!_errors.Any())
                    return null;

                StringBuilder sb = new StringBuilder();
                foreach (string value in _errors.Values)
                    sb.AppendLine(value);

                return sb.ToString();
            }
        }

        public bool IsValid
        {
            get
            {
                return !_errors.Any();
            }
        }

        static bool CheckExtension(string value)
        {
            // Requires a star, a dot, then one or more characters that are not a star, dot or
            // whitespace: "*.csv" passes, while "*.tar.gz", "csv" and "*. c" fail.
            return Regex.IsMatch(value, @"^\*\.([^\*\.\s]+)$");
        }

        #endregion
    }
}
