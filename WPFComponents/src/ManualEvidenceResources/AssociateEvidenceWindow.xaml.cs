/*
 * Modal window that closes only after a dialog result is set; the associate click sets it to true.
 */
using System.ComponentModel;
using System.Windows;

namespace WPFComponents.ManualEvidenceResources
{
    /// <summary>
    /// Interaction logic for AssociateEvidenceWindow.xaml
    /// </summary>
    public partial class AssociateEvidenceWindow : Window
    {
        public AssociateEvidenceWindow()
        {
            InitializeComponent();
        }

        void AssociateClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // A close with no result, e.g. from the title bar, is cancelled until some code sets
            // DialogResult.
            if (!DialogResult.HasValue)
            {
                e.Cancel = true;
            }

            base.OnClosing(e);
        }
    }
}
