/*
 * Abstract base for one field of an advanced search form: it holds a fixed Index plus a Name and
 * Title that raise PropertyChanged when set, and subclasses report whether a value is entered and
 * which values are. Changes that should re-run the search are signalled through RefreshFilter, and
 * Clear raises both events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    public abstract class SearchField
    {
        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                InvokePropertyChanged(nameof(Name));
            }
        }

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                InvokePropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Set only in the constructor, so a field's index stays fixed after creation.
        /// </summary>
        public int Index { get; private set; }

        public abstract bool HasValue { get; }

        public abstract List<string> EnteredValues { get; }

        public virtual void RefreshEnteredInfo()
        {
        }

        /// <summary>
        /// Name and Title go through their setters and raise PropertyChanged, but no handler can be
        /// attached yet during construction.
        /// </summary>
        protected SearchField(int index, string name, string title)
        {
            Index = index;
            Name = name;
            Title = title;
        }

        #region [  Events  ]

        public event EventHandler RefreshFilter;

        public void InvokeRefreshFilter()
        {
            var eventHandler = RefreshFilter;

            eventHandler?.Invoke(this, EventArgs.Empty);
        }

        #endregion [  Events  ]

        #region [  PropertyChanged  ]

        public event PropertyChangedEventHandler PropertyChanged;

        public void InvokePropertyChanged(string propertyName)
        {
            var eventHandler = PropertyChanged;

            eventHandler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion [  PropertyChanged  ]

        /// <summary>
        /// The empty property name is the WPF convention for all properties changed; RefreshFilter
        /// follows so listeners re-run the filter with the cleared field.
        /// </summary>
        public virtual void Clear()
        {
            InvokePropertyChanged(string.Empty);
            InvokeRefreshFilter();
        }
    }
}
