/*
 * Displayer for the project analytics view: it hands a project's state to its view content and
 * records that content was shown.
 */
using Data;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Presentation.Core;

namespace Presentation.DataDisplay.Analytics
{
	[DataDisplayer(typeof(ProjectAnalyticsViewContent), 1, new string[] { "ProjectAnalytics" })]
	public class ProjectAnalyticsController : AbstractController<ProjectAnalyticsViewContent>, IDataDisplayer
	{
		public void Display(IDataContent dataContent, DisplayMethod displayMethod)
		{
			if (displayMethod == DisplayMethod.Default)
			{
				// Data must be a ProjectState, or the cast throws InvalidCastException. ContentSet
				// stays false until a Default display succeeds.
				var projectState = (ProjectState)dataContent.Data;
                ViewContent.ShowData(projectState);
			    ContentSet = true;
			}
		}

        public bool ContentSet { get; private set; }
	}
}
