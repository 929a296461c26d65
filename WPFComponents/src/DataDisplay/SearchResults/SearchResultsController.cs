/*
 * Shows global search results for ReplaceAll requests and ignores other display methods. A
 * non-empty result set goes to the view content and sets ContentSet. An empty set shows a
 * no-results message and leaves the current view and ContentSet as they were, and CanDisplay
 * accepts every request.
 */
using System.Linq;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Plugins;
using Services.JumpService;
using WPFComponents.Core;
using DisplayAttribute = WPFComponents.Core.DataDisplayerAttribute;

namespace WPFComponents.DataDisplay.SearchResults
{
    [Display(typeof (SearchResultsViewContent), 2, "SearchResults")]
    internal class SearchResultsController : AbstractController<SearchResultsViewContent>, IDataDisplayer
    {
        public void Display(IDataContent dataContent, DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            if (displayMethod == DisplayMethod.ReplaceAll)
            {
                // The direct cast makes the payload type a precondition: data of any other type
                // throws InvalidCastException here.
                var data = (WPFComponents.Services.UIGlobalSearch.UIGlobalSearchService.SearchDataContent)dataContent.Data;
                if (data.Results.Any())
                {
                    ViewContent.ShowResults(data.Term, data.Results);
                    ContentSet = true;
                }
                else
                {
                    string messageBoxTitle = Common.Resources.ResourceService.GetString("ClientDataDisplayParsedDataSearchNoResultsTitle");
                    global::Services.Messages.MessageService.Show(messageBoxTitle);
                }
            }
        }

        public bool ContentSet { get; private set; }

        public TryJumpResultArgs CanDisplay(IDataContent dataContent, DisplayMethod displayMethod)
        {
            return TryJumpResultArgs.Ok;
        }
    }
}
