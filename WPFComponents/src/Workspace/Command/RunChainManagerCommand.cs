/*
 * Shows the chain manager window through the registered chain manager service.
 */
using Zalvetor.Common.Services.Infrastructure;
using Interfaces.Services;
using WPFComponents.Core;

namespace WPFComponents.Workspace.Command
{
	class RunChainManagerCommand : ICommand
	{
		#region ICommand Members

		public void Run()
		{
			ServiceManager.Get<IChainManagerService>().ShowChainManagerWindow();
		}

		#endregion
	}
}
