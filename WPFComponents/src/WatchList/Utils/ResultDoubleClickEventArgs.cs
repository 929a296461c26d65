/*
 * Event data carrying the double-clicked watch-list result view model, fixed at construction.
 */
using System;
using WPFComponents.WatchList.ViewModels;

namespace WPFComponents.WatchList.Utils
{
    public class ResultDoubleClickEventArgs : EventArgs
    {
        public ResultDoubleClickEventArgs(WatchListResultViewModel result)
        {
            Result = result;
        }

        public WatchListResultViewModel Result { get;private set; }
    }
}
