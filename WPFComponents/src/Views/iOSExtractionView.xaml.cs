using System.Windows.Controls;

namespace WPFComponents.Views
{
    /// <summary>
    /// Interaction logic for iOSExtractionView.xaml
    /// </summary>
    public partial class iOSExtractionView : UserControl
    {
        public iOSExtractionView()
        {
            // Loads the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
