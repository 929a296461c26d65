/*
 * Holds a font's name, its regular and bold file paths, and a default flag. Equality compares the
 * pipe-joined text from ToString, so IsDefault plays no part in it. Only Name raises
 * PropertyChanged.
 */
using System;
using System.ComponentModel;

using System.Runtime.CompilerServices;

namespace Helpers.Types
{
    [TypeConverter(typeof(FontDataTypeConverter))]
    public class FontData : INotifyPropertyChanged, IEquatable<FontData>
    {
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name == value)
                    return;
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        #region IEquatable<FontData> Members

        public bool Equals(FontData other)
        {
            if (other == null)
                return false;
            return this.ToString() == other.ToString();
        }

        #endregion

        public override string ToString()
        {
            // A null or empty part becomes "NULL", so an empty Name and a null Name give the same
            // text; for example, Name "Arial" with both paths null gives "Arial|NULL|NULL".
            return (string.IsNullOrEmpty(Name) ? "NULL" : Name) + "|" + (string.IsNullOrEmpty(FontRegularPath) ? "NULL" : FontRegularPath) + "|" + (string.IsNullOrEmpty(FontBoldPath) ? "NULL" : FontBoldPath);
        }
        /// <summary>
        /// These are auto-properties, so changing them raises no notification.
        /// </summary>
        public string FontRegularPath { get; set; }
        public string FontBoldPath { get; set; }
        public bool IsDefault { get; set; }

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
