using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace.Command;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Opens the application settings window.
    /// </summary>
    class ApplicationSettingsCommandTrigger : BaseCommandTrigger
    {
        public override void Execute(object parameter)
        {
            new ShowSettingsCommand().Run();
        }
    }
}
