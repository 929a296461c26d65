using System.Collections.ObjectModel;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.Analytics
{
    /// <summary>
    /// The values the analytics dashboard charts.
    /// </summary>
    public class AnalyticsDashboardViewModel : BaseViewModel
    {
        public AnalyticsDashboardViewModel()
        {
            Data = new ObservableCollection<ChartItem>();
        }

        public ObservableCollection<ChartItem> Data { get; private set; }
    }
}
