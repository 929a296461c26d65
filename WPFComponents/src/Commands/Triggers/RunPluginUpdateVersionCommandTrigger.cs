using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace.Command;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Updates the installed plug-ins from a version file; not run by the reader.
    /// </summary>
    class RunPluginUpdateVersionCommandTrigger : BaseCommandTrigger
    {
        public RunPluginUpdateVersionCommandTrigger()
        {
            FeatureName = "PluginsMenu";
            CanReaderRun = false;
        }

        public override void Execute(object parameter)
        {
            new RunPluginUpdateVersionCommand().Run();
        }
    }
}
