/*
 * Shows a table next to an analytics filter pane and feeds the pane's filter into the table. For
 * the main view it loads the table asynchronously and finds the project from the table's project
 * id. It then binds the pane to that project's filter table and installs the pane's FilterItem as
 * the table's external filter. For the highlight view it passes a search match on to the table's
 * selection. CanDisplay accepts any content.
 */
using WPFComponents.Core;
using WPFComponents.DataDisplay.WPFTables;
using WPFComponents.WPFGrid;

namespace WPFComponents.DataDisplay.Analytics
{
    [DataDisplayer(typeof(DataGridWithAnalyticsWorkItem), 2, "WPFAnalyticsTable", "WPFTableSelection")]
    class DataGridWithAnalyticsController : AbstractController<DataGridWithAnalyticsWorkItem>, IDataDisplayer
    {
        public void Display(Infrastructure.Interfaces.Data.IDataContent dataContent, Infrastructure.DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            if (displayMethod == Infrastructure.DisplayMethod.Main)
            {
                var table = dataContent.Data as ITableData;
                // Content that is not table data is ignored, and ContentSet is left unchanged.
                if (table != null)
                {
                    ViewContent.TableController.ViewContent.LoadDataAsync(dataContent);
                    var project = Logic.Services.Project.ProjectService.GetProject(table.ProjectGuid);
                    var filterTable = ProjectTree.ProjectActivityAnalytics.GetFilterTable(project);
                    ViewContent.AnalyticsFilterController.ViewContent.Bind(filterTable);
                    // This comes after Bind because FilterItem reads the view model that Bind
                    // creates.
                    ViewContent.TableController.SetExternalFilter(ViewContent.AnalyticsFilterController.ViewContent.FilterItem);
                    
                    ContentSet = true;
                }
            }
            else if (displayMethod == Infrastructure.DisplayMethod.Highlight)
            {
                var result = dataContent.Data as Data.Models.WPFSearchMatch;

                if (result != null)
                {
                    // Content that is not a search match is ignored.
                    ViewContent.TableController.ViewContent.SetSelection(result, forceClearFilter);
                }
            }
        }

        public bool ContentSet { get; private set; }

        public global::Services.JumpService.TryJumpResultArgs CanDisplay(Infrastructure.Interfaces.Data.IDataContent dataContent, Infrastructure.DisplayMethod displayMethod)
        {
            return global::Services.JumpService.TryJumpResultArgs.Ok;
        }
    }
}
