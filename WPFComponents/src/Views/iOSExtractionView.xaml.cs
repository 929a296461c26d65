// Moved from 040's older copy (Presentation.Views.iOSExtractionView), namespace changed to 047's.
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
