using System.Windows.Controls;

namespace WPFComponents.Views
{
    /// <summary>
    /// The events of a time line in time order, with a switch per event type; its DataContext is
    /// a TimeLineViewViewModel.
    /// </summary>
    public partial class TimeLineView : UserControl
    {
        public TimeLineView()
        {
            InitializeComponent();
        }
    }
}
