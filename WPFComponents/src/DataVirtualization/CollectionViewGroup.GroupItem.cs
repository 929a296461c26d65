using System;
using System.Collections.Generic;

namespace WPFComponents.DataVirtualization
{
    /// <summary>
    /// GroupItem
    /// </summary>
    public class GroupItem : Utils.MVVM.BaseViewModel
    {
        private object _value;
        private bool _isOpen;

        /// <summary>
        /// OpenChanged -event fired on group open/close  
        /// </summary>
        public event Action<GroupItem> OpenChanged;

        /// <summary>
        /// GroupItem
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="items"></param>
        /// <param name="isOpen"></param>
        public GroupItem(string name, object value, IEnumerable<object> items, bool isOpen = false)
        {
            Name = name;
            Value = value;
            // Set before any handler can be attached, so a group created open raises no
            // OpenChanged event.
            IsOpen = isOpen;

            // Copies the incoming sequence so that later changes to the caller's collection do not
            // show up here; a null items argument throws.
            Items = new List<object>(items);
            Groups = new List<GroupItem>();
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Value
        /// </summary>
        public object Value
        {
            get { return _value; }
            internal set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// IsOpen
        /// </summary>
        public bool IsOpen
        {
            get { return _isOpen; }
            set
            {
                // Only a real change notifies, so setting the same value again raises neither
                // PropertyChanged nor OpenChanged.
                if (_isOpen != value)
                {
                    _isOpen = value;
                    OnPropertyChanged("IsOpen");
                    // Listeners hear about the change after the stored value and the binding
                    // notification are already updated.
                    if (OpenChanged != null)
                        OpenChanged(this);
                }
            }
        }

        /// <summary>
        /// Groups
        /// </summary>
        public List<GroupItem> Groups { get; private set; }

        /// <summary>
        /// Items
        /// </summary>
        public System.Collections.Generic.IList<object> Items { get; internal set; }
    }
}
