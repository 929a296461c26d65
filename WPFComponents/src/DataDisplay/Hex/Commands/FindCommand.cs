/*
 * Shows the shared find dialog and, on OK, starts a search with the parameters it collected,
 * choosing data, string or regex search controllers by the selected search type. The output target
 * decides whether a new search controller is created or the active one is reused. FindNextCommand
 * derives from this class and falls back to this Run when no search can be continued.
 */
using System;
using System.Windows.Forms;
using WPFComponents.DataDisplay.Hex.Dialogs;
using WPFComponents.DataDisplay.Hex.Search;
using WPFComponents.DataDisplay.Hex.Search.Data;
using WPFComponents.DataDisplay.Hex.Search.Regex;
using WPFComponents.DataDisplay.Hex.Search.String;

namespace WPFComponents.DataDisplay.Hex.Commands
{
    internal class FindCommand : Core.ICommand
    {
        /// <summary>
        /// Protected so FindNextCommand can reach the active search controllers.
        /// </summary>
        protected readonly HexDataDisplayerController _controller;

        #region Public Methods

        public FindCommand(HexDataDisplayerController controller)
        {
            _controller = controller;
        }

        public virtual void Run()
        {
            var findDialog = FindWindow.Instance;
            if (findDialog.ShowDialog() == DialogResult.OK)
            {
                switch (findDialog.SearchType)
                {
                    case SearchType.Data:
                        {
                            var dataSearchParams = (DataSearchParameters)findDialog.SearchParameters;
                            // New creates a fresh search controller; any other target reuses the
                            // active data search controller.
                            var ctrl = dataSearchParams.SearchOutputTarget == SearchOutputTarget.New
                                           ? _controller.CreateNewSearch()
                                           : _controller.GetActiveSearch();

                            ctrl.BeginSearch(dataSearchParams);

                            // The results window is shown only for find-all; a single find leaves
                            // it closed.
                            if (dataSearchParams.FindAll)
                                ctrl.ShowWindow();

                            break;
                        }
                    // All three types cast the parameters to StringSearchParameters and use the
                    // strings controllers.
                    case SearchType.Pattern:
                    case SearchType.Code:
                    case SearchType.SevenBit:
                        {
                            var stringSearchParams = (StringSearchParameters)findDialog.SearchParameters;
                            // The output target is copied into ResultsOutputTarget, the field the
                            // choice below reads.
                            stringSearchParams.ResultsOutputTarget = findDialog.SearchParameters.SearchOutputTarget;
                            var ctrl = stringSearchParams.ResultsOutputTarget == SearchOutputTarget.New
                                           ? _controller.CreateNewStrings()
                                           : _controller.GetActiveStrings();

                            ctrl.BeginSearch(stringSearchParams);
                            // Unlike data and regex searches, string search results are shown
                            // every time.
                            ctrl.ShowWindow();
                            break;
                        }
                    case SearchType.Regex:
                        {
                            var searchParams = (RegexSearchParameters)findDialog.SearchParameters;
                            var controller = searchParams.SearchOutputTarget == SearchOutputTarget.New
                                                 ? _controller.CreateNewRegexSearch()
                                                 : _controller.GetActiveRegexSearch();

                            controller.BeginSearch(searchParams);

                            if (searchParams.FindAll)
                                controller.ShowWindow();

                            break;
                        }
                    // Any other search type throws, so a newly added type needs its own case here.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        #endregion
    }
}
