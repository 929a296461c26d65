/*
 * Code-behind for a dialog window whose only action closes it with a true result.
 */
using System.Windows;

namespace WPFComponents.TomTom
{
    /// <summary>
    /// Interaction logic for ImportTomTomWindow.xaml
    /// </summary>
    public partial class ImportTomTomWindow : Window
    {
        public ImportTomTomWindow()
        {
            InitializeComponent();
        }

        #region Buttons Click Events
        private void OkClick(object sender, RoutedEventArgs e)
        {
            // Closes the window and makes ShowDialog return true to the caller.
            DialogResult = true;
        }

        #endregion
    }
}
