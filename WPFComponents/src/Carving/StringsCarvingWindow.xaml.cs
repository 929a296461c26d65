using System.Windows;

namespace WPFComponents.Carving
{
    /// <summary>
    /// Asks which memory ranges to carve strings from; its DataContext is a
    /// StringsCarvingViewModel, and ShowDialog returns true for OK.
    /// </summary>
    public partial class StringsCarvingWindow : Window
    {
        public StringsCarvingWindow()
        {
            InitializeComponent();
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
