/*
 * Code-behind for a dialog window, where OK closes it with a true result and a second button
 * copies a fixed contact string to the clipboard.
 */
using System.Windows;

namespace WPFComponents.TomTom
{
    /// <summary>
    /// Interaction logic for ExportTomTomWindow.xaml
    /// </summary>
    public partial class ExportTomTomWindow : Window
    {
        public ExportTomTomWindow()
        {
            InitializeComponent();
        }

        #region Buttons Click Events
        private void OkClick(object sender, RoutedEventArgs e)
        {
            // Closes the window and makes ShowDialog return true.
            DialogResult = true;
        }

        private void CopyAddressClick(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText("support@vendor.example");
        }

        #endregion
    }
}
