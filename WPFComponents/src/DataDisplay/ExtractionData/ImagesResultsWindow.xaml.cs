using System.Windows;

namespace WPFComponents.DataDisplay.ExtractionData
{
    /// <summary>
    /// The hash verification result of each image of the extraction; its DataContext is a
    /// VerifiedImagesViewModel.
    /// </summary>
    public partial class ImagesResultsWindow : Window
    {
        public ImagesResultsWindow()
        {
            InitializeComponent();
        }
    }
}
