/*
 * Code-behind for the general settings page control. Its constructor only loads the component
 * defined in the matching XAML, and the class adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using WPFComponents.ProjectSettingsWindow.ViewModels;
using WPFComponents.Utils.MVVM;
using Common.Resources;
namespace WPFComponents.ProjectSettingsWindow.Views
{
    /// <summary>
    /// Interaction logic for GeneralSettingsView.xaml
    /// </summary>
    public partial class GeneralSettingsView : UserControl
    {
        public GeneralSettingsView()
        {
            InitializeComponent();
        }
    }
}
