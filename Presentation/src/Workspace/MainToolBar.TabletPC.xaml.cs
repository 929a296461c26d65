/*
 * Code-behind for the MainToolBar user control. The constructor only calls InitializeComponent,
 * which loads the control's XAML-defined content into this partial class.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

using Infra = Presentation.Workspace.Common.Common;


namespace Presentation.Workspace
{
    /// <summary>
    /// Interaction logic for MainToolBar.xaml
    /// </summary>
    public partial class MainToolBar : UserControl
    {
        public MainToolBar()
        {
            InitializeComponent();
        }
    }
}
