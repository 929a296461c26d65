using System.ComponentModel;
using Services.Configuration;

namespace Helpers.Config
{
    /// <summary>
    /// The saved default of one report option, as the settings pages edit it. The edited value
    /// reaches the stored setting on ReportDefaultConfig.Update.
    /// </summary>
    public class DefaultConfigOption : IConfigOption, INotifyPropertyChanged
    {
        private object _value;

        public DefaultConfigOption(IConfigOption reportOption, ReportDefaultConfiglet configlet, object value)
        {
            Name = reportOption.Name;
            DbKey = reportOption.DbKey;
            Description = reportOption.Description;
            Configlet = configlet;
            _value = value;
        }

        public string Name { get; private set; }

        public string DbKey { get; private set; }

        public string Description { get; private set; }

        public object Value
        {
            get { return _value; }
            set
            {
                if (Equals(_value, value))
                {
                    return;
                }
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// The stored setting this option is written to.
        /// </summary>
        internal ReportDefaultConfiglet Configlet { get; private set; }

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
