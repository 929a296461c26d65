using System.Windows;
using Common.MapLibrary.ViewModels.OfflineMaps;
using Common.MapLibrary.Windows;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces;
using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Installs an offline maps package from a file, in the map library's install window.
    /// </summary>
    class UpdateOfflineMapsPackageFromFileCommandTrigger : BaseCommandTrigger
    {
        public override bool CanExecute(object parameter)
        {
            return base.CanExecute(parameter) && ServiceManager.Get<IOfflineMapPackageService>() != null;
        }

        public override void Execute(object parameter)
        {
            var viewModel = new OfflineMapsProccessViewModel(ServiceManager.Get<IOfflineMapPackageService>());
            var window = new GenericWindow
                         {
                             ResizeMode = ResizeMode.NoResize,
                             SizeToContent = SizeToContent.Height,
                             WindowStyle = WindowStyle.ToolWindow,
                             Width = 500,
                             MinHeight = 200,
                             MaxHeight = 500,
                             DataContext = viewModel
                         };
            WorkspaceManager.SetMainFormAsOwner(window);
            window.ShowDialog();
        }
    }
}
