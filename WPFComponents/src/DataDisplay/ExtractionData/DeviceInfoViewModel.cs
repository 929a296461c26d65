/*
 * Presents one metadata field as a name, a value and a deleted flag, reading each straight from
 * the wrapped field so nothing is cached.
 */
using System.ComponentModel;
using Data.Core;
using Data.Files;

namespace WPFComponents.DataDisplay.ExtractionData
{
    public class DeviceInfoViewModel : IDeviceInfoViewModel, INotifyPropertyChanged
    {
        public string Name
        {
            get { return MetaDataField.Name; }
        }

        public string Value
        {
            get { return MetaDataField.Value; }
        }

        public bool Deleted
        {
            get { return MetaDataField.Deleted == DeletedState.Deleted; }
        }

        public MetaDataField MetaDataField { get; private set; }

        public DeviceInfoViewModel(MetaDataField metaDataField)
        {
            MetaDataField = metaDataField;
            // A null field throws here, when the handler is attached.
            MetaDataField.PropertyChanged += DataChanged;
        }

        private void DataChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                // An empty property name tells WPF bindings that all properties changed, so any
                // change on the field refreshes Name, Value and Deleted together.
                PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
