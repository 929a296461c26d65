/*
 * Checks the plugin version files on disk, with a flag set when the license does not allow the
 * "IsPhysical" feature.
 */
using System.Windows.Forms;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Utils.LongPaths;
using WPFComponents.Core;
using WPFComponents.ViewModels;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Logic.Services.Chain;
using Services.Logger;

namespace WPFComponents.Workspace.Command
{
    public class RunPluginUpdateVersionCommand : ICommand
    {
        public void Run()
        {
            // True when "IsPhysical" is not allowed.
            var isUfed = !ServiceManager.Get<ILicenseService>().IsFeatureAllowed("IsPhysical");
            var viewModel = new PluginsUpdateViewModel(isUfed);
            viewModel.HandlePluginVersionWhenFileOnDisk();
        }
    }
}
