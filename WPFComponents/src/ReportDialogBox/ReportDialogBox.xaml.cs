/*
 * A dialog window whose two button handlers set DialogResult to true or false. In WPF, setting
 * DialogResult closes a window shown with ShowDialog and returns that value to the caller.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPFComponents.ReportDialogBox
{
    /// <summary>
    /// Interaction logic for ReportDialogBox.xaml
    /// </summary>
    public partial class ReportDialogBox : Window
    {
        public ReportDialogBox()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

    }
}
