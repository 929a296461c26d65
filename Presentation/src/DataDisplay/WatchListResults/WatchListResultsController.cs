/*
 * Displays watch-list search results in its view, for the primary display method only. It binds
 * the result data to the view together with a callback that opens a chosen result through a
 * wrapper built for that data's project.
 */
using Infrastructure;
using Infrastructure.Interfaces;
using Infrastructure.Interfaces.Data;
using Infrastructure.Resources;
using Presentation.Core;
using Presentation.DataBinding.Base;
using WPFComponents.WPFGrid;
using Presentation.DataBinding.WatchListResults;
using Presentation.DataDisplay.WatchListResults;
using Presentation.ModelImporters;
using Presentation.Properties;
using Presentation.Utils;
using WPFComponents.WatchList.ViewModels;

namespace Presentation.DataDisplay.WatchListResults
{
    [DataDisplayer(typeof(WatchListResultsViewContent), 2, new[] { "WatchListResultsView" })]

    class WatchListResultsController : AbstractController<WatchListResultsViewContent>, IDataDisplayer
    {
        public void Display(IDataContent dataContent, DisplayMethod displayMethod)
        {
            // Any other display method leaves the view untouched.
            if (displayMethod != DisplayMethod.Primary) return;
            // Content of another type gives null here, so nothing is bound.
            var data = dataContent.Data as WatchListResultsBinder.WatchListSearchDataContent;
            if (data != null)
                ViewContent.BindContent(data, (d) =>
                { 
                    var wrapper = new WatchListResultsWrapper(data.ProjectId);
                    wrapper.OpenResult(d);
                }); 

        }
        
        public bool ContentSet { get; private set; }
    }
}
