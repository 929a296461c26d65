using System.Windows;

namespace LorroTix.UI.Dialogs.TaskDialog
{
    /// <summary>
    /// Interaction logic for LocalTaskDialog.xaml
    /// </summary>
    public partial class LocalTaskDialog
    {
        /// <summary>
        /// Internal, so only this assembly can create the local window.
        /// </summary>
        internal LocalTaskDialog()
        {
            InitializeComponent();
        }
    }
}
