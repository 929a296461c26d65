/*
 * Code-behind for a dialog that only loads its XAML and accepts on OK.
 */
namespace WPFComponents.Interactive
{
    /// <summary>
    /// Interaction logic for BBKeyRetrievalWindow.xaml
    /// </summary>
    public partial class BBKeyRetrievalWindow
    {
        public BBKeyRetrievalWindow()
        {
            InitializeComponent();
        }

        private void OkClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closes the modal dialog so that ShowDialog returns true.
            DialogResult = true;
        }
    }
}
