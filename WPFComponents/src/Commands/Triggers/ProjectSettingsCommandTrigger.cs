using Logic.Services.Project;
using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace.Command;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Opens the settings of the active loaded project.
    /// </summary>
    class ProjectSettingsCommandTrigger : BaseActiveLoadedProjectCommandTrigger
    {
        public override void Execute(object parameter)
        {
            var project = ProjectService.ActiveLoadedProject;
            if (project != null)
            {
                new ShowProjectSettingsCommand(project).Run();
            }
        }
    }
}
