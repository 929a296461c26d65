using System.Windows;

namespace WPFComponents.ConfigurationViews
{
    /// <summary>
    /// Edits the signatures of a data file entry; its DataContext is a
    /// DataSignaturesDialogViewModel.
    /// </summary>
    public partial class DataSignaturesDialog : Window
    {
        public DataSignaturesDialog()
        {
            InitializeComponent();
        }
    }
}
