/*
 * Pairs a typed value with an optional MemoryRange it came from, and raises PropertyChanged
 * whenever either one is set. When T implements INotifyPropertyChanged, the pair also passes on
 * change events from the value itself. Setting Value detaches from the old value before storing
 * the new one and then attaches to it, so only the current value is listened to. Equality and hash
 * codes use the value alone, while GetEntityKey hashes either a memory key taken from Source or
 * the bracketed formatted value. Dispose releases only the source range.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Data.EntityKey;
using Data.Memory;
using Data.Models;
namespace Data.Fields
{
    public class SourceValuePair<T> : ISourceValuePair, IReadOnlySourceValuePair, IUniqueInfo, INotifyPropertyChanged, IEquatable<SourceValuePair<T>>, IDisposable
    {
        #region Public Properties

        [Browsable(false)]
        [XmlIgnore]
        public MemoryRange Source 
        { 
            get { return _source; }
            set
            {
                _source = value;
                OnPropertyChanged("Source");
            }
        }

        public T Value 
        { 
            get { return _value; }
            set
            {
                // Unregister has to run while _value still holds the old value, or the old value
                // would keep raising Value changes on this pair.
                Unregister();
                _value = value;
                OnPropertyChanged("Value");
                RegisterForChanges();
            }
        }

        object IReadOnlySourceValuePair.Value
        {
            get { return Value; }
        }

        object ISourceValuePair.Value
        {
            get { return Value; }
            // Throws if the boxed value cannot be cast to T.
            set { Value = (T)value; }
        }
        #endregion

        #region Registration for Changes

        private void RegisterForChanges()
        {
            if (_isNotify)
            {
                var notify = _value as INotifyPropertyChanged;
                if (notify != null) notify.PropertyChanged += OnValuePropChanged;
            }
        }

        /// <summary>
        /// Any property change on the value, whichever property it is, is reported as a change of
        /// Value on the pair.
        /// </summary>
        private void OnValuePropChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("Value");
        }

        private void Unregister()
        {
            if (_isNotify)
            {
                var notify = _value as INotifyPropertyChanged;
                if (notify != null) notify.PropertyChanged -= OnValuePropChanged;
            }
        }
        #endregion

        #region Protected Fields

        protected bool _isNotify;
        #endregion

        #region Construction

        public SourceValuePair()
        {
            // This is decided once from the declared type T. A value whose runtime type implements
            // the interface, but whose T does not (for example, T = object), is never subscribed
            // to.
            _isNotify = typeof(INotifyPropertyChanged).IsAssignableFrom(typeof(T));
        }

        public SourceValuePair(T value)
            : this()
        {
            Value = value;
        }

        public SourceValuePair(T value, MemoryRange source)
            : this()
        {
            Source = source; Value = value;
         }
        #endregion

        #region IDisposable Implementation


        public void Dispose()
        {
            // Only the source range is disposed; the value and any handler attached to it are left
            // as they are.
            if (_source != null) _source.Dispose();
        }

        #endregion

        #region Private Fields

        private MemoryRange _source;
        private T _value;
        #endregion

        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        #endregion

        #region Class Methods

        public override string ToString()
        {
            // Adding the empty string gives "" for a null Value instead of throwing.
            return (Value + string.Empty);
        }

        #endregion

        #region IEquatable<SourceValuePair<T>>

        public bool Equals(SourceValuePair<T> other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Source is ignored, so two pairs with equal values but different ranges compare
            // equal. object.Equals copes with null on either side.
            return Equals(other._value, _value);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact type, so an instance of a derived class never equals a
            // SourceValuePair<T>.
            if (obj.GetType() != typeof(SourceValuePair<T>)) return false;
            return Equals((SourceValuePair<T>)obj);
        }

        public override int GetHashCode()
        {
            // A null value hashes to 0, which matches Equals treating two null values as equal.
            if (ReferenceEquals(_value, null)) return 0;
            return _value.GetHashCode();
        }

        public static bool operator ==(SourceValuePair<T> left, SourceValuePair<T> right)
        {
            // The static object.Equals returns true for two nulls and false for one null before it
            // calls the overridden Equals.
            return Equals(left, right);
        }

        public static bool operator !=(SourceValuePair<T> left, SourceValuePair<T> right)
        {
            return !Equals(left, right);
        }
        #endregion

        #region IUniqueInfo Implementation

        /// <summary>
        /// Gets a unique key for this info
        /// </summary>
        /// <returns>EntityKey object</returns>
        public EntityKey.EntityKey GetEntityKey()
        {
            //Try to get the memory key
            string keySource;
            // The memory key is preferred. If it is null or empty, the key falls back to the
            // value: a value formatted as 42 gives the key source "[42]".
            string memoryKey = Model.GetMemoryKey(Source);
            //Is this anentity that its source is memory?
            if (!string.IsNullOrEmpty(memoryKey))
            {
                keySource = memoryKey;
            }
            else
            {
                string strVal = Model.FormatFieldValue(Value);
                keySource = string.Format("[{0}]", strVal);
            }
            uint hashCode = MurmurHash2.GetHashCode(keySource);
            // The hash code from the constructor is replaced by the MurmurHash2 result of
            // keySource.
            return new EntityKey.EntityKey(this, "Unknown", null, false)
                       {
                           HashCode = hashCode
                       };
        }
        #endregion

        public bool EqualsByKey(EntityKey.EntityKey key)
        {
            var uniqueKey = GetEntityKey();
            // Only the 32-bit hashes are compared, so two key sources whose hashes collide count
            // as equal. The key is rebuilt on every call.
            return uniqueKey.HashCode == key.HashCode;
        }
    }
}
