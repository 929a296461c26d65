/*
 * Code-behind for the settings window's content control. Its constructor only loads the component
 * defined in the matching XAML, and the class adds no further logic.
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
	/// Interaction logic for ProjectSettingsWindowView.xaml
	/// </summary>
	public partial class ProjectSettingsWindowView : UserControl
	{
        public ProjectSettingsWindowView()
		{
            this.InitializeComponent();
		}
    }
}
