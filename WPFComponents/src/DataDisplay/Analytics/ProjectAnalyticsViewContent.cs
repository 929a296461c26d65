/*
 * Builds a chart dashboard for the five activities with the highest total count, each shown as
 * three bars for phone, email and other counts.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data;
using WPFComponents.Analytics;
using WPFComponents.Core;
using WPFComponents.DataDisplay.WPFTables;

namespace WPFComponents.DataDisplay.Analytics
{
    public class ProjectAnalyticsViewContent : AbstractViewContent<ProjectAnalyticsController>
	{
		public ProjectAnalyticsViewContent()
		{
			Title = ResourceService.GetString("GlobalDashboard");
		}

        public void ShowData(ProjectState projectState)
        {
            var dashboardVM = new AnalyticsDashboardViewModel();

            // This is a deferred query, so it is enumerated once to build the name dictionary and
            // again in the loop.
            var top5Activities =
                projectState.DataStore.AnalyticsActivities.OrderByDescending(a => a.TotalCount).Take(5);

            var phoneLegend = ResourceService.GetString("AnalyticsActivityPhoneCount");
            var emailLegend = ResourceService.GetString("AnalyticsActivityEmailCount");
            var otherLegend = ResourceService.GetString("AnalyticsActivityOtherCount");

            // Each distinct name starts at 0, and the loop numbers repeated names so chart
            // categories stay distinct. For example, two activities named Calls become "Calls" and
            // "Calls (2)".
            var dictionary =
                new Dictionary<string, int>(
                    top5Activities.Select(a => a.Name).Distinct().ToDictionary(a => a, a => 0));

            foreach (var activity in top5Activities)
            {
                var name = activity.Name;
                dictionary[name]++;
                var i = dictionary[name];
                if (i > 1)
                    name = name + " (" + i + ")";
                // Each activity adds three items under its category name, one for each legend.
                dashboardVM.Data.Add(new ChartItem(phoneLegend, name, activity.PhoneCount));
                dashboardVM.Data.Add(new ChartItem(emailLegend, name, activity.EmailCount));
                dashboardVM.Data.Add(new ChartItem(otherLegend, name, activity.OthersCount));
            }

            var dashboard = new AnalyticsDashboard
                                {
                                    DataContext = dashboardVM
                                };

            Content = dashboard;
        }
	}
}
