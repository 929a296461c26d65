using System.Windows;
using System.Windows.Controls;
using Services;
using WPFComponents.Core;
using Common.Resources;
using Logic.Services.Project;
using Model.Case;
using Common.Commands;
using Infrastructure.Events.Project;
using Common.Services.Ufdr;
using WPFComponents.GlobalSearchBox;
using Common.Services;
using WPFComponents.Controls.Dialogs;


namespace WPFComponents.Workspace
{
    public partial class MainToolBar : UserControl
    {
        /// <summary>
        /// The toolbar buttons are declared in the XAML; this constructor only loads it.
        /// </summary>
        public MainToolBar()
        {
            InitializeComponent();
        }
    }

}
