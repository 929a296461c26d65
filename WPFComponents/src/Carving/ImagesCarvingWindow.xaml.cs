using System.Windows;

namespace WPFComponents.Carving
{
    /// <summary>
    /// Asks what to carve images from and how; its DataContext is an ImagesCarvingViewModel, and
    /// ShowDialog returns true for OK.
    /// </summary>
    public partial class ImagesCarvingWindow : Window
    {
        public ImagesCarvingWindow()
        {
            Resources.Add("InverseBool", new InverseBooleanConverter());
            InitializeComponent();
        }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
