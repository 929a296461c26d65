using Zalvetor.Physical.Chains.Domain;
using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace.Command;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Runs a plug-in on the loaded projects: the one given, or, with none, the one the user picks.
    /// </summary>
    class RunPluginCommandTrigger : BaseProjectCountCommandTrigger
    {
        private readonly PluginDefinition _plugin;

        public RunPluginCommandTrigger(PluginDefinition plugin)
        {
            _plugin = plugin;
            FeatureName = "PluginsMenu";
            CanReaderRun = false;
        }

        public override void Execute(object parameter)
        {
            var command = _plugin == null ? new RunPluginCommand() : new RunPluginCommand(_plugin);
            command.Run();
        }
    }
}
