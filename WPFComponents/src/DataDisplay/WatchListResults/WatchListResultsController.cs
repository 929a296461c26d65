/*
 * Binds watch list search results to the view for ReplaceAll requests whose data is a
 * WatchListSearchDataContent; other methods or payload types are ignored. The view receives a
 * callback that opens a double-clicked result in the content's project. CanDisplay accepts every
 * request.
 */
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Plugins;
using Services.JumpService;
using WPFComponents.Core;
using WPFComponents.DataBinding.WatchListResults;
using DisplayAttribute = WPFComponents.Core.DataDisplayerAttribute;

namespace WPFComponents.DataDisplay.WatchListResults
{
    [Display(typeof(WatchListResultsViewContent), 2, "WatchListResultsView")]
    internal class WatchListResultsController : AbstractController<WatchListResultsViewContent>, IDataDisplayer
    {
        public void Display(IDataContent dataContent, DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            if (displayMethod == DisplayMethod.ReplaceAll)
            {
                var data = dataContent.Data as WatchListResultsBinder.WatchListSearchDataContent;
                if (data != null)
                {
                    ViewContent.BindContent( data, d =>
                        {
                            // A new wrapper is made for each opened result, built from the project
                            // id captured with this content.
                            new WatchListResultsWrapper(data.ProjectId).OpenResult(d);
                        });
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
