using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace.Command;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Saves the session of the active loaded project.
    /// </summary>
    class SaveSessionCommandTrigger : BaseActiveLoadedProjectCommandTrigger
    {
        public override void Execute(object parameter)
        {
            new SaveSessionCommand().Run();
        }
    }
}
