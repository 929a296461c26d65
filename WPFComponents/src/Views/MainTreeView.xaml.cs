using System.Windows.Controls;
using System.Windows.Input;
using WPFComponents.ViewModels.Tree;

namespace WPFComponents.Views
{
    /// <summary>
    /// The tree of the open projects; its DataContext is the MainTreeViewModel it makes. A double
    /// click or a key on a node goes to that node's commands.
    /// </summary>
    public partial class MainTreeView : UserControl
    {
        public MainTreeView()
        {
            InitializeComponent();
        }

        private void TreeMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var node = tree.SelectedItem as BaseNode;
            if (node != null && node.MouseDoubleClickCommand != null && node.MouseDoubleClickCommand.CanExecute(e))
            {
                node.MouseDoubleClickCommand.Execute(e);
            }
        }

        private void TreeKeyDown(object sender, KeyEventArgs e)
        {
            var node = tree.SelectedItem as BaseNode;
            if (node != null && node.KeyDownCommand != null && node.KeyDownCommand.CanExecute(e))
            {
                node.KeyDownCommand.Execute(e);
            }
        }
    }
}
