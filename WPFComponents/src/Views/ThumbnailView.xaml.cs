using System.Windows.Controls;
using System.Windows.Input;
using WPFComponents.Utils;
using WPFComponents.ViewModels;

namespace WPFComponents.Views
{
    /// <summary>
    /// The pictures of a table as thumbnails; its DataContext is a ThumbnailViewModel, whose
    /// commands get the double-clicked item and the pressed keys.
    /// </summary>
    public partial class ThumbnailView : UserControl
    {
        public ThumbnailView()
        {
            InitializeComponent();
        }

        private void ThumbnailsMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var viewModel = DataContext as ThumbnailViewModel;
            var item = thumbnails.SelectedItem;
            if (viewModel != null && item != null && viewModel.ItemDoubleClickCommand != null)
            {
                viewModel.ItemDoubleClickCommand.Execute(new ItemEventArgs(item));
            }
        }

        private void ThumbnailsKeyDown(object sender, KeyEventArgs e)
        {
            var viewModel = DataContext as ThumbnailViewModel;
            if (viewModel != null && viewModel.KeyDownCommand != null)
            {
                viewModel.KeyDownCommand.Execute(e);
            }
        }
    }
}
