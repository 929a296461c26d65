using System;
using LorroTix;

namespace Services.WatchLists
{
    /// <summary>
    /// One watch list as the menus show it: its GUID, its shown name and whether it is ticked to
    /// run.
    /// </summary>
    public class WatchListDescriptor : NotifyPropertyChangedBase
    {
        private string _name;
        private bool _isChecked;

        public Guid Id { get; set; }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// The menu shows the descriptor itself as its check box text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
