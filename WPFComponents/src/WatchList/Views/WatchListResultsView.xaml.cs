/*
 * Hosts the watch-list results grid and forwards a grid double-click to the view model, which
 * raises its result event for the selected row. Nothing happens when DataContext is not a
 * WatchListResultsViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WPFComponents.WatchList.ViewModels;

namespace WPFComponents.WatchList.Views
{
    /// <summary>
    /// Interaction logic for WatchListResultsView.xaml
    /// </summary>
    public partial class WatchListResultsView : UserControl
    {
        public WatchListResultsView()
        {
            InitializeComponent();
        }

        private void dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var viewModel = DataContext as WatchListResultsViewModel;
            if (viewModel == null)
                return;

            viewModel.OnResultDoubleClick();

        }
    }
}
