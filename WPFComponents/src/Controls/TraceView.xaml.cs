using System.Windows.Controls;

namespace WPFComponents.Controls
{
    /// <summary>
    /// The trace window's list of messages; its DataContext is a TraceViewModel.
    /// </summary>
    public partial class TraceView : UserControl
    {
        public TraceView()
        {
            InitializeComponent();
        }
    }
}
