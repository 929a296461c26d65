using System.Windows;
using System.Windows.Controls;
using WPFComponents.Core;
using Services.Trace;
using Logic.Services.Project;
using Infrastructure.Events.Project;
using Services.UILocalization;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;

namespace WPFComponents.Workspace
{
    public partial class MainMenu : UserControl
    {        
        /// <summary>
        /// The menu items are declared in the XAML; this constructor only loads it.
        /// </summary>
        public MainMenu()
        {
            InitializeComponent();
        }
    }
}
