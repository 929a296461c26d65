/*
 * Holds an image path and raises PropertyChanged only when the path actually changes. Two
 * instances are equal when their paths are equal, because Equals compares the ToString results,
 * which are the paths themselves.
 */
using System;
using System.ComponentModel;

using System.Runtime.CompilerServices;

namespace Helpers.Types
{
    [TypeConverter(typeof(ImageDataTypeConverter))]
    public class ImageData : INotifyPropertyChanged, IEquatable<ImageData>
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
                if (_path == value)
                    return;
                _path = value;
                OnPropertyChanged("Path");
            }
        }

        #region IEquatable<ImageData> Members

        public bool Equals(ImageData other)
        {
            if (other == null)
                return false;
            // When both paths are null, both ToString calls return null, so the two instances
            // compare equal.
            return this.ToString() == other.ToString();
        }

        #endregion

        public override string ToString()
        {
            return Path;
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
