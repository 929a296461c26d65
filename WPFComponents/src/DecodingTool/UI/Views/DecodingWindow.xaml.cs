using System.Windows;
using WPFComponents.DecodingTool.UI.ViewModels.Decoding;

namespace WPFComponents.DecodingTool.UI.Views
{
    /// <summary>
    /// The window of the decoding tool; its DataContext is a DecodingViewModel.
    /// </summary>
    public partial class DecodingWindow
    {
        public DecodingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A tree item picked selects its table or column in the other panes.
        /// </summary>
        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var tool = (DecodingViewModel) DataContext;
            if (e.NewValue != null)
                tool.DataTreeViewModel.DataSourceSelectedCommand.Execute(e.NewValue);
        }
    }
}
