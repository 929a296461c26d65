/*
 * Hosts the welcome view. It creates its RecentFilesViewModel with the control's own dispatcher
 * before InitializeComponent, so bindings find it, and exposes that view model and a localized
 * title.
 */
using System.Windows.Controls;
using Common.Resources;

namespace WPFComponents.WelcomeScreen
{
    public partial class WelcomeScreen : UserControl
    {
        public WelcomeScreen()
        {
            DataContext = new RecentFilesViewModel(Dispatcher);
            InitializeComponent();
        }

        public RecentFilesViewModel ViewModel
        {
            get { return (RecentFilesViewModel)DataContext; }
        }

        public string Title
        {
            get
            {
                return ResourceService.GetString("ClientWorkspaceWelcomeViewContentWelcome");
            }
        }
    }
}
