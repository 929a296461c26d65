/*
 * Code-behind for the watch-list editor. It moves focus to the list's name field when the view
 * model reports a newly added list, and it opens a button's context menu on left click. The view
 * model is taken from DataContext once, when the view loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WPFComponents.WatchList.ViewModels;

namespace WPFComponents.WatchList.Views
{
    /// <summary>
    /// Interaction logic for WatchListEditorView.xaml
    /// </summary>
    public partial class WatchListEditorView
    {
        private IWatchListEditorViewModel _model;

        public WatchListEditorView()
        {
            InitializeComponent();
            Loaded += WatchListEditorViewLoaded;
        }

        private void WatchListEditorViewLoaded(object sender, RoutedEventArgs e)
        {
            _model = (IWatchListEditorViewModel)DataContext;
            _model.AddedWatchlist += ModelAddedWatchlist;
        }

        private void ModelAddedWatchlist(object sender, EventArgs e)
        {
            watchListView.SetFocusOnName();
        }

        private void LeftClickOpenContextMenu(object sender, RoutedEventArgs e)
        {
            var buttom = sender as Button;
            if (buttom == null)
                return;

            // The target is set first so that the menu is positioned against the clicked button
            // when it opens.
            buttom.ContextMenu.PlacementTarget = buttom;
            buttom.ContextMenu.IsOpen = true;
        }

    }
}
