/*
 * Code-behind for the main toolbar, which only loads the layout declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Services;
using WPFComponents.Core;
using Common.Resources;
using Logic.Services.Project;
using Infrastructure.Events.Project;
using WPFComponents.GlobalSearchBox;


namespace WPFComponents.Workspace
{
    public partial class MainToolBar : UserControl
    {
        public MainToolBar()
        {
            InitializeComponent();
        }
    }

}
