using System.Windows.Controls;
using WPFComponents.DataDisplay.ExtractionData;

namespace WPFComponents.ExtractionData
{
    /// <summary>
    /// The extraction summary of a project: the device, the extraction's and the device's
    /// information, and the counts of its records and data files, each of which opens its table.
    /// </summary>
    public partial class ExtractionDataControl : UserControl
    {
        public ExtractionDataControl(IExtractionDataViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
