using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace.Command;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Opens the add/remove plug-ins form; licensed by "PluginsMenu" and not run by the reader.
    /// </summary>
    class AddRemovePluginCommandTrigger : BaseCommandTrigger
    {
        public AddRemovePluginCommandTrigger()
        {
            FeatureName = "PluginsMenu";
            CanReaderRun = false;
        }

        public override void Execute(object parameter)
        {
            new AddRemovePluginsCommand().Run();
        }
    }
}
