using System.Windows.Controls;

namespace WPFComponents.Analytics
{
    /// <summary>
    /// The project's analytics dashboard; its DataContext is an AnalyticsDashboardViewModel.
    /// </summary>
    public partial class AnalyticsDashboard : UserControl
    {
        public AnalyticsDashboard()
        {
            InitializeComponent();
        }
    }
}
