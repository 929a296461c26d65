using System.Windows;


namespace WPFComponents.OpenLA
{
    /// <summary>
    /// Interaction logic for OpenLAWindow.xaml
    /// </summary>
    public partial class OpenLAWindow : Window
    {
        /// <summary>
        /// Window shows only an empty grid defined in its XAML.
        /// </summary>
        public OpenLAWindow()
        {
            InitializeComponent();
        }
    }
}
