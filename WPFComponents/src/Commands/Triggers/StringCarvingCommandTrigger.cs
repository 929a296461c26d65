using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace.Command;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Carves strings out of the active project's memory ranges; not run by the reader.
    /// </summary>
    class StringCarvingCommandTrigger : BaseCarvingCommandTrigger
    {
        public StringCarvingCommandTrigger()
        {
            CanReaderRun = false;
        }

        public override void Execute(object parameter)
        {
            new CarveStringsCommand().Run();
        }
    }
}
