using Zalvetor.Common.Services.Infrastructure;
using Interfaces.Services;
using Logic.Services.FileLoad;
using WPFComponents.Commands.Triggers.Base;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Opens a file with a chain the user chooses, through the chain manager; not while a file is
    /// loading or the chain manager runs. Not run by the reader.
    /// </summary>
    class OpenAdvanceCommandTrigger : BaseCommandTrigger
    {
        public OpenAdvanceCommandTrigger()
        {
            CanReaderRun = false;
        }

        public override bool CanExecute(object parameter)
        {
            var chainManager = ServiceManager.Get<IChainManagerService>();
            return base.CanExecute(parameter) && chainManager != null && !chainManager.IsRunning && !FileLoadService.IsLoading;
        }

        public override void Execute(object parameter)
        {
            ServiceManager.Get<IChainManagerService>().ShowChainManagerWindow();
        }
    }
}
