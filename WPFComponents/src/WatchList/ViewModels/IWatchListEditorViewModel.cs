/*
 * Editor view model contract with one event, AddedWatchlist.
 */
using System;

namespace WPFComponents.WatchList.ViewModels {

    public interface IWatchListEditorViewModel {
        event EventHandler AddedWatchlist;
    }
}
