/*
 * Opens the configuration settings window as a modal dialog, with a new
 * ConfigurationSettingsViewModel as its data context. The view model's RequestClose event closes
 * the window. PageName defaults to an empty string and is not read by Run.
 */
using WPFComponents.Core;
using WPFComponents.ConfigurationSettings.ViewModels;

namespace WPFComponents.Workspace.Command
{
    public class ShowSettingsCommand : ICommand
    {
        #region Members

        public string PageName { get; set; }

        #endregion // Members

        public ShowSettingsCommand()
        {
            PageName = string.Empty;
        }

        public void Run()
        {
            var cfgWindow = WorkspaceManager.CreateWindow<WPFComponents.ConfigurationViews.ConfigurationSettingsWindow>();
            var configurationSettingsVM = new ConfigurationSettingsViewModel();
            // The view model cannot reach the window itself, so this handler closes the window and
            // ends ShowDialog.
            configurationSettingsVM.RequestClose += (s, e) => cfgWindow.Close();
            cfgWindow.DataContext = configurationSettingsVM;

            cfgWindow.ShowDialog();
        }
    }
}
