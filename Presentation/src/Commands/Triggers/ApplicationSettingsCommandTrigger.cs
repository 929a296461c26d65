/*
 * Opens the configuration settings window as a modal dialog bound to a new view model, which can
 * close the window by raising RequestClose.
 */
using Common.WCF.Interfaces;
using Presentation.Commands.Triggers.Base;
using Presentation.ConfigurationSettings.ViewModels;
using Presentation.Workspace;
using WPFComponents.ConfigurationViews;

namespace Presentation.Commands.Triggers
{
    class ApplicationSettingsCommandTrigger : BaseCommandTrigger
    {
        public override void Execute(object parameter)
        {
            ConfigurationSettingsWindow cfgWindow = WorkspaceManager.CreateWindow<ConfigurationSettingsWindow>();
            ConfigurationSettingsViewModel cfgViewModel = new ConfigurationSettingsViewModel();
            // Hooked up before ShowDialog, which blocks until the window is closed.
            cfgViewModel.RequestClose += (s, e) => cfgWindow.Close();
            cfgWindow.DataContext = cfgViewModel;

            cfgWindow.ShowDialog();
        }
    }
}
