/*
 * Watch list view model contract exposing one event, AddedEntry.
 */
using System;

namespace WPFComponents.WatchList.ViewModels {

    public interface IWatchListViewModel{
       event EventHandler AddedEntry;
    }
}
