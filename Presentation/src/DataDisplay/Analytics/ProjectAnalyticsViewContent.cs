/*
 * Builds the analytics dashboard for a project. It takes the five activities with the highest
 * TotalCount and adds three chart items for each: its phone, email and other counts, each under a
 * localized series label. Repeated activity names get a numeric suffix so each bar stays distinct.
 */
using System.Linq;
using System.Windows.Forms;
using Common.Resources;
using Data;
using Data.Analytics;
using Presentation.Core;
using WPFComponents.Analytics;

namespace Presentation.DataDisplay.Analytics
{
  public class ProjectAnalyticsViewContent : AbstractViewContent<ProjectAnalyticsController>
  {
    public ProjectAnalyticsViewContent()
    {
      Title = ResourceService.GetString("GlobalDashboard");
    }

    public void ShowData(ProjectState projectState)
    {
      var databind = new AnalyticsDashboardViewModel();
    
      // With fewer than five activities, all of them are charted.
      var topApps = projectState.DataStore.AnalyticsActivities.OrderByDescending(a => a.TotalCount).Take(5);
      var phoneText = ResourceService.GetString("AnalyticsActivityPhoneCount");
      var emailText = ResourceService.GetString("AnalyticsActivityEmailCount");
      var otherText = ResourceService.GetString("AnalyticsActivityOtherCount");
      // Every distinct name starts at 0 and is incremented on each occurrence. With two activities
      // named Mail, the first reaches 1 and keeps its name, and the second reaches 2 and is shown
      // as "Mail (2)".
      var distincKeys = new System.Collections.Generic.Dictionary<string, int>(topApps.Select(a => a.Name).Distinct().ToDictionary(a => a, a => 0));
      foreach (AnalyticsActivity activity in topApps)
      {
        var name = activity.Name;
        distincKeys[name]++;
        var keyCount = distincKeys[name];
        if (keyCount > 1)
        {
          name += " (" + keyCount + ")";
        }
        databind.Data.Add(new ChartItem(phoneText, name, activity.PhoneCount));
        databind.Data.Add(new ChartItem(emailText, name, activity.EmailCount));
        databind.Data.Add(new ChartItem(otherText, name, activity.OthersCount));
      }

      var dashboard = new AnalyticsDashboard() { DataContext = databind };
      Content = dashboard;
    }
  }
}
