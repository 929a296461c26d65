using System.Windows.Controls;

namespace WPFComponents.BookMarks
{
    /// <summary>
    /// The bookmarks of the hex view with their commands and exports; its DataContext is the
    /// bookmarks view controller.
    /// </summary>
    public partial class BookmarksControl : UserControl
    {
        public BookmarksControl()
        {
            InitializeComponent();
        }
    }
}
