/*
 * Shows watch list results and closes itself when the results view model asks. BindContent
 * detaches the previous model's CloseEvent; then, if there are results, it builds a new model and
 * view, stores the double-click action and focuses the view. Double clicks run that stored action,
 * and a close request forces Close.
 */
using System;
using System.Linq;
using WPFComponents.Core;
using WPFComponents.DataBinding.WatchListResults;
using WPFComponents.WatchList.Utils;
using WPFComponents.WatchList.ViewModels;
using WPFComponents.WatchList.Views;

namespace WPFComponents.DataDisplay.WatchListResults
{
    internal class WatchListResultsViewContent : AbstractViewContent<WatchListResultsController>
    {
        private WatchListResultsView _watchListResults;
        private Action<WatchListResultViewModel> _resultDbClickAction;

        public WatchListResultsViewContent()
        {

        }

        internal void BindContent(WatchListResultsBinder.WatchListSearchDataContent content, Action<WatchListResultViewModel> resultDbClickAction)
        {
            // Detaching first keeps an old model from closing this view after it is replaced; with
            // no new results, the old view stays shown without that link.
            if (_watchListResults != null)
            {
                var oldViewMode = _watchListResults.DataContext as WatchListResultsViewModel;
                if (oldViewMode != null)
                {
                    oldViewMode.CloseEvent -= CloseView;
                }
            }

            // Count() enumerates the results, and an empty set builds nothing.
            if (content.Results != null && content.Results.Count() > 0)
            {
                WatchListResultsViewModel viewModel = new WatchListResultsViewModel( content.Results);
                viewModel.CloseEvent += CloseView;
                _resultDbClickAction = resultDbClickAction;
                viewModel.ResultDoubleClick += OnResultDoubleClick;
                _watchListResults = new WatchListResultsView(){DataContext = viewModel};
                Content = _watchListResults;
                _watchListResults.Focus();
            }
        }

        private void OnResultDoubleClick(object sender, ResultDoubleClickEventArgs e)
        {
            WatchListResultsViewModel vm = sender as WatchListResultsViewModel;
            // Events from any sender other than a WatchListResultsViewModel are ignored.
            if (vm == null)
            {
                return;
            }
            _resultDbClickAction( e.Result);
        }

        private void CloseView(object sender, EventArgs e)
        {
            Close(true);
        }
    }
}
