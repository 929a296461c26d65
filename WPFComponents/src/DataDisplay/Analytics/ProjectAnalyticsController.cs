/*
 * Shows the project-wide analytics dashboard. Display acts only on the main view: it casts the
 * content's data to ProjectState, so any other data throws InvalidCastException, then hands it to
 * the view content. CanDisplay accepts any content.
 */
using Common.Resources;
using Data;
using WPFComponents.Analytics;
using WPFComponents.Core;
using WPFComponents.DataDisplay.WPFTables;
using Infrastructure.Interfaces.Data;

namespace WPFComponents.DataDisplay.Analytics
{
	[DataDisplayer(typeof(ProjectAnalyticsViewContent), 1, "ProjectAnalytics")]
    public class ProjectAnalyticsController : AbstractController<ProjectAnalyticsViewContent>, IDataDisplayer
	{
		public void Display(IDataContent dataContent, Infrastructure.DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            if (displayMethod == Infrastructure.DisplayMethod.Main)
            {
                var project = (ProjectState)dataContent.Data;
                ViewContent.ShowData(project);
                // This is set only after the dashboard has been built.
                ContentSet = true;
            }
        }

        public bool ContentSet { get; private set; }

        public global::Services.JumpService.TryJumpResultArgs CanDisplay(IDataContent dataContent, Infrastructure.DisplayMethod displayMethod)
        {
            return global::Services.JumpService.TryJumpResultArgs.Ok;
        }
	}
}
