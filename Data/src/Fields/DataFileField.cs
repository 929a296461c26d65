using System;
using System.ComponentModel;
using Data.Models;
using Utils;

namespace Data.Fields {
    /// <summary>
    /// Holds data read from a file
    /// </summary>
    public class DataFileField : IComparable, IComparable<DataFileField>, IDisposable, INotifyPropertyChanged
    {

        private bool _isSelected;
        private bool _hasWatchListMatch;

        ///<summary>
        ///initialize a data file field with it's data and name
        ///</summary>
        public DataFileField(Object propertyValue, String propertyName)
        {
            Value = propertyValue;
            FieldName = propertyName;
        }

        /// <summary>
        /// Holds data read from a file
        /// </summary>
        private Object _value;

        /// <summary>
        /// Holds data read from a file, notify changes
        /// </summary>
        public Object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Object != compares references, so a boxed value equal in content to the current
                // one still counts as a change and raises Value.
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public String FieldName
        { get; private set; }

        public virtual bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }

            }
        }


        /// <summary>
        /// Get or set a Boolean indicating whether there is Watch list match in this field value
        /// </summary>
        public bool HasWatchListMatch
        {
            get
            {
                return _hasWatchListMatch;
            }
            set
            {
                if (_hasWatchListMatch != value)
                {
                    _hasWatchListMatch = value;
                    OnPropertyChanged("HasWatchListMatch");
                }
            }
        }

        ///<summary>
        ///Triggers property changed manualy to notify about value changed.
        ///</summary>
        public void RaiseRefreshValue()
        {
            // Use this when the object held in Value changes in place, since the setter only
            // notices a different reference.
            OnPropertyChanged("Value");
        }

        /// <summary>
        /// return string of the contect
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            if (Value != null)
                return Value.ToString();

            // A null value shows as an empty string.
            return "";
        }


        #region IComparable Implementation

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, 
        /// follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="obj">oject to compare</param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // An object that is not a DataFileField becomes null here, so this field sorts before
            // it.
            return CompareTo(obj as DataFileField);
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, 
        /// follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">oject to compare</param>
        /// <returns></returns>
        public int CompareTo(DataFileField other)
        {
            if (other == null)
                return -1;

            // A value that is null or not IComparable sorts after one that is; two such values
            // are equal.
            if (other.Value is IComparable == false)
                return (Value is IComparable) ? -1 : 0;

            if (Value is IComparable == false)
                return 1; // if other IS comparable, and we are not, we should be greater

            // The value's own CompareTo decides, and it may throw ArgumentException when the two
            // values are of different types, such as an int against a string.
            return ((IComparable)Value).CompareTo(other.Value);
        }

        #endregion

        ///<summary>
        ///dispose
        ///</summary>
        public void Dispose()
        {
            // The value is cleared through the setter, so subscribers receive a Value
            // notification.
            this.Value = null;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;       // Implementation of the INotifyPropertyChanged interface

        /// <summary>
        /// Invoke the event handler with the new value to notify the change
        /// </summary>
        /// <param name="propertyName">optional property name</param>
        protected void OnPropertyChanged(String propertyName)
        {
            // With no subscribers the event is not raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));      // Notify the update
        }

    }
}
