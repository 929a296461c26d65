using System.Windows;
using System.Windows.Controls;

namespace WPFComponents.ImageTable {
    /// <summary>
    /// Interaction logic for LoadingDataView.xaml
    /// </summary>
    public partial class LoadingDataView : UserControl {
        /// <summary>
        /// Placeholder shown while data loads; its content is declared entirely in XAML.
        /// </summary>
        public LoadingDataView() {
            InitializeComponent();
        }
    }
}
