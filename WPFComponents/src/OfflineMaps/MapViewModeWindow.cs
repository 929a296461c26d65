/*
 * Code-behind for a dialog that loads its XAML and accepts when OK is clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPFComponents.OfflineMaps
{
    /// <summary>
    /// Interaction logic for MapViewModeWindow.xaml
    /// </summary>
    public partial class MapViewModeWindow
    {
        public MapViewModeWindow()
        {
            InitializeComponent();
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            // Ends the modal dialog, and ShowDialog returns true.
            DialogResult = true;
        }
    }
}
