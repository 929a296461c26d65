/*
 * Contract for an analytics view model offering pie and chart data lists, each as a property and
 * as a method.
 */
using System.Collections.Generic;

namespace WPFComponents.ModelPresenter
{
    public interface IAnalyticsVM
    {
        List<AnaliticsChartData> AnalyticsPieData { get; }
        
        List<AnaliticsChartData> AnalyticsChartData { get; }

        List<AnaliticsChartData> GetAnalyticsPieData();

        List<AnaliticsChartData> GetAnalyticsChartData();
    }
}
