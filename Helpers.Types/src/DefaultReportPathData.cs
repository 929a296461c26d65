/*
 * Wraps one path string, raising PropertyChanged only when the assigned value differs from the
 * current one, and hands that path back from ToString. The TypeConverter attribute tells
 * TypeDescriptor-based code which converter to use for this type.
 */
using System.ComponentModel;

using System.Runtime.CompilerServices;

namespace Helpers.Types
{
    [TypeConverter(typeof(DefaultReportPathDataTypeConverter))]
    public class DefaultReportPathData : INotifyPropertyChanged
    {
        private string _path;
        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                // This is an ordinal string comparison, so assigning the same text, or null over
                // null, raises no event.
                if (_path == value)
                    return;
                _path = value;
                OnPropertyChanged("Path");
            }
        }
        public override string ToString()
        {
            return this.


                    Path;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
