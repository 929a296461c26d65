/*
 * Command that shows the license window through the activation service's action.
 */
using Logic.Services.Activation;
using Presentation.Core;

namespace Presentation.Workspace.Command
{
    internal class ShowLicensingCommand : ICommand
    {
        public void Run()
        {
            ActivationService.ShowLicenseWindowAction();
        }
    }
}
