/*
 * Opens the report window through CreateReportCommandTrigger, but only when a project is active;
 * with no active project Run returns silently.
 */
using Data;
using Logic.Services.Project;
using WPFComponents.Commands.Triggers;
using WPFComponents.Core;
using ICommand = WPFComponents.Core.ICommand;

namespace WPFComponents.Workspace.Command
{
    class GenerateReportCommand : ICommand
    {
        public void Run()
        {
            ProjectState activeProject = ProjectService.ActiveProject;

            if (activeProject == null)
            {
                return;
            }

            CreateReportCommandTrigger.OpenReportWindow();
        }
    }
}
