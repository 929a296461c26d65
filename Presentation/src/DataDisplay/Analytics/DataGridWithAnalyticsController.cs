using Data.Models;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Presentation.Core;
using WPFComponents;

namespace Presentation.DataDisplay.Analytics
{
    [DataDisplayer(typeof(DataGridWithAnalyticsWorkItem), 2, "WPFAnalyticsTable", "WPFTableSelection")]
    class DataGridWithAnalyticsController : AbstractController<DataGridWithAnalyticsWorkItem>, IDataDisplayer
    {
        public void Display(IDataContent dataContent, DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.OnlyView)
            {
                var table = dataContent.Data as WPFComponents.WPFGrid.ITableData;
                if (table != null)
                {
                    ViewContent.TableController.ViewContent.LoadDataAsync(dataContent);
                    Data.ProjectState project = Logic.Services.Project.ProjectService.GetProject(table.ProjectGuid);
                    var filterTable = Presentation.ProjectTree.ProjectActivityAnalytics.GetFilterTable(project);
                    ViewContent.AnalyticsFilterController.ViewContent.Bind(filterTable);
                    ViewContent.TableController.SetExternalFilter(ViewContent.AnalyticsFilterController.ViewContent.FilterItem);
                    ContentSet = true;
                }
            }
            else if (displayMethod == DisplayMethod.OnlySelect)
            {
                var match = dataContent.Data as WPFSearchMatch;
                if (match!=null)
                {
                    ViewContent.TableController.ViewContent.SetSelection(match);
                }
            }
        }

        public bool ContentSet { get; private set; }
    }
}
