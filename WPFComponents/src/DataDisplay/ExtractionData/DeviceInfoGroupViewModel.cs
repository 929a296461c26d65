/*
 * Holds a named group of device information entries for display and raises a change notification
 * when either the name or the list is replaced. Both setters are private, so only the constructor
 * assigns them. The constructor copies the given entries into a new ObservableCollection, so later
 * changes to the source sequence are not seen. A null sequence makes that copy throw
 * ArgumentNullException.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WPFComponents.DataDisplay.ExtractionData
{
    public class DeviceInfoGroupViewModel : INotifyPropertyChanged
    {
        private string _name;
        private ObservableCollection<IDeviceInfoViewModel> _deviceInfoViewModels;

        public string Name
        {
            get
            {
                return _name;
            }

            private set
            {
                _name = value;
                InvokePropertyChanged("Name");
            }
        }

        public ObservableCollection<IDeviceInfoViewModel> DeviceInfoViewModels
        {
            get
            {
                return _deviceInfoViewModels;
            }

            private set
            {
                _deviceInfoViewModels = value;
                InvokePropertyChanged("DeviceInfoViewModels");
            }
        }

        public DeviceInfoGroupViewModel(string name, IEnumerable<IDeviceInfoViewModel> deviceInfoViewModels)
        {
            Name = name;
            DeviceInfoViewModels = new ObservableCollection<IDeviceInfoViewModel>(deviceInfoViewModels);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local first, so a handler removed between the null check and
        /// the call cannot cause a null dereference.
        /// </summary>
        public void InvokePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
