using System.Linq;
using Logic.Services.Project;
using WPFComponents.Services.Document;

namespace WPFComponents.Configuration.Commands
{
    /// <summary>
    /// Closes every open view of every project (and the views not bound to a project), e.g. so
    /// that changed display settings apply when the views are opened again.
    /// </summary>
    public class CloseAllTabsCommand : Core.ICommand
    {
        public void Run()
        {
            var projects = ProjectService.LoadedProjects.Select(p => p.Guid).ToList();
            projects.Add(ProjectService.SystemGuid);

            foreach (var projectGuid in projects)
            {
                foreach (var view in DocumentService.GetProjectViews(projectGuid).ToList())
                {
                    view.Close(true);
                }
            }
        }
    }
}
