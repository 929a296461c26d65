using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace.Command;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Opens the USB dumper; not run by the reader.
    /// </summary>
    class USBDumpCommandTrigger : BaseCommandTrigger
    {
        public USBDumpCommandTrigger()
        {
            CanReaderRun = false;
        }

        public override void Execute(object parameter)
        {
            new USBDumperCommand().Run();
        }
    }
}
