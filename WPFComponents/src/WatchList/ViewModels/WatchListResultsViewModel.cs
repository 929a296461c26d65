/*
 * Builds a flat list of watch-list search results for a results grid, one row per SearchResult
 * across all supplied lists. The constructor loads each list's stored definition into _dbItems
 * before adding that list's results. AddFields then finds the stored entry that matches each
 * result's search string and copies its match flags and colour. The first row becomes
 * CurrentResult, which a double-click passes out through ResultDoubleClick, and CloseCommand
 * raises CloseEvent for the host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Data.Models;
using Services.WatchLists;
using WPFComponents.Utils.MVVM;
using WPFComponents.WatchList.Utils;

namespace WPFComponents.WatchList.ViewModels
{
    public class WatchListResultsViewModel : INotifyPropertyChanged
    {
        #region Data members

        /// <summary>
        /// Stored definitions of the lists being shown, one per supplied list, used for AddFields
        /// lookups.
        /// </summary>
        private readonly List<WatchListItem> _dbItems  = new List<WatchListItem>();

        private System.Collections.ObjectModel.ObservableCollection<WatchListResultViewModel> _results = new System.Collections.ObjectModel.ObservableCollection<WatchListResultViewModel>();
        private WatchListResultViewModel _currentResult;
        
        #endregion


        #region Constructor

        public WatchListResultsViewModel(IEnumerable<Data.WatchListData> listDatas)
        {
            foreach (Data.WatchListData data in listDatas)
            {
                // Loaded before the inner loop so that AddFields can find this list in _dbItems.
                WatchListItem dbItem = WatchListsService.LoadByGuid(data.WatchListId);
                _dbItems.Add(dbItem);

                foreach (SearchResult result in data.Results)
                {
                    var resultVM = new WatchListResultViewModel
                        {
                            WatchListId = data.WatchListId,
                            WatchListName = data.WatchListName,
                            Result = result
                        };

                    // A result with no stored list, or no stored entry equal to its search string,
                    // keeps the defaults: both flags false and the default colour.
                    AddFields(resultVM);
                    _results.Add(resultVM);  
                }
                      
            }

            // Selects the first row, or null when no list has any results.
            CurrentResult = Results.FirstOrDefault();
            OnPropertyChanged("Results");
        }

        /// <summary>
        /// get the actual search result entry from the db for colors and flags for this result(identity by the term ,witch is the search string)
        /// </summary>
        /// <param name="res">the result to complete information for.</param>
        private void AddFields(WatchListResultViewModel res)
        {
            //// first filter by watch list id:
            
            var item = _dbItems.Where(i => i.WatchListGuid == res.WatchListId).FirstOrDefault();
            if ( item == null)
            { return; }

            //// get the specific entry from the DB by the search term:

            WatchListItemEntry entry = item.Entries.FirstOrDefault(e => e.EntryValue == res.Result.SearchTerm.SearchString);
            // Matching uses exact, case-sensitive string equality between the stored entry value
            // and the result's search string, and the first equal entry is used.
            if (entry == null)
            { return; }

            //// set the entry properties form the db entry:

            res.MatchCase = bool.Parse(entry.MatchCase);
            // Like MatchCase above, this flag is stored as text. bool.Parse accepts "true" or
            // "false" in any letter case, ignores surrounding whitespace and throws
            // FormatException for anything else.
            res.WholeWord = bool.Parse(entry.FindWholeWordOnly);
            res.MatchColor = ColorTranslateHelper.HexStringToColor(entry.ColorString);
        }

        #endregion

        #region Properties

        public System.Collections.ObjectModel.ObservableCollection<WatchListResultViewModel> Results { get { return _results; } }

        public WatchListResultViewModel CurrentResult{
            get { return _currentResult; }
            set
            {
                // Assigning the already-selected instance returns early, so no notification is
                // raised.
                if (_currentResult == value)
                    return;
                _currentResult = value;
                OnPropertyChanged("CurrentResult");
            }
        }
        #endregion

        #region Commands

        public event EventHandler CloseEvent;

        public event EventHandler<ResultDoubleClickEventArgs> ResultDoubleClick;

        public ICommand  CloseCommand { get { return new ActionCommand(Close, () => true); } }

        #endregion

        #region methods

        private void Close()
        {
            if (CloseEvent != null)
                CloseEvent(this, new EventArgs());
        }

        public void OnResultDoubleClick()
        {
            // Nothing is raised unless a handler is attached and a row is selected.
            if (ResultDoubleClick != null &&  CurrentResult != null)
            {
                var args = new ResultDoubleClickEventArgs(CurrentResult );
                ResultDoubleClick(this,args);
            }
        }
        #endregion


        #region INotigyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        #endregion


    }
}
