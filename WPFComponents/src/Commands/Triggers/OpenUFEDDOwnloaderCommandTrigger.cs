using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace.Command;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Starts the downloader that reads data from a device; not run by the reader.
    /// </summary>
    class OpenUFEDDOwnloaderCommandTrigger : BaseCommandTrigger
    {
        public OpenUFEDDOwnloaderCommandTrigger()
        {
            CanReaderRun = false;
        }

        public override void Execute(object parameter)
        {
            new UFEDDownloaderCommand().Run();
        }
    }
}
