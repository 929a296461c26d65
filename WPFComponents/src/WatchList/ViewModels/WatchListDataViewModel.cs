/*
 * Wraps a stored watch-list item for display, parsing its string flags into booleans. It tracks
 * whether SelectedToRun differs from the value that was loaded or last reset. ExtractToDbItem
 * writes the flag back as a string into the same item object.
 */
using System;
using System.ComponentModel;
using Services.WatchLists;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.WatchList.ViewModels
{
    public class WatchListDataViewModel : INotifyPropertyChanged
    {
        #region Fields

        private bool _selectedToRun;
        private bool _originalSelectedToRun;
        private readonly WatchListItem _dbItem;
        #endregion

        #region Properties

        /// <summary>
        /// bool.Parse throws FormatException unless each string reads true or false, ignoring case.
        /// The baseline is taken after the assignment, so a new instance starts clean.
        /// </summary>
        public WatchListDataViewModel(WatchListItem dbItem)
        {

            _dbItem = dbItem;
            WatchListName = dbItem.Name;
            IsLoadAutomatically = bool.Parse(dbItem.IsLoadedAutomatic);
            SelectedToRun = bool.Parse(dbItem.SelectedToRun);
            _originalSelectedToRun = SelectedToRun;

        }

        public bool SelectedToRun
        {
            get { return _selectedToRun; }
            set
            {
                if (_selectedToRun == value)
                    return;
                _selectedToRun = value;
                OnPropertyChanged("SelectedToRun");
                OnPropertyChanged("IsDirty");
            }
        }

        public Guid WatchListId { get { return _dbItem.WatchListGuid; } }

        /// <summary>
        /// Builds a new toggle command on every read; it can always execute.
        /// </summary>
        public System.Windows.Input.ICommand SelectUnselectCommand
        {
            get
            {
                return new ActionCommand(SelectUnselect, () => true);
            }
        }

        private void SelectUnselect()
        {
            SelectedToRun = !SelectedToRun;
        }

        public bool IsLoadAutomatically { get; set; }

        public string WatchListName { get; set; }

        public bool IsDirty { get { return _selectedToRun != _originalSelectedToRun; } }

        #endregion
        #region Methods

        /// <summary>
        /// Resets the IsDirty flag to initial state
        /// </summary>
        public void ResetIsDirty()
        {
            // Raises no IsDirty notice, so bindings refresh only on the next SelectedToRun change.
            _originalSelectedToRun = _selectedToRun;
        }

        public WatchListItem ExtractToDbItem()
        {
            // bool.ToString writes "True" or "False", which the constructor's bool.Parse reads
            // back. The wrapped item is changed in place and returned.
            _dbItem.SelectedToRun = this.SelectedToRun.ToString();
            return _dbItem;
        }

        #region PCH

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propName)
        {
            PropertyChangedEventHandler eh = PropertyChanged;
            if (eh != null)
                eh(this, new PropertyChangedEventArgs(propName));
        }

        #endregion
        #endregion
    }
}
