/*
 * Root tree node for an open project. It shows the project name, keeps the project's Guid and
 * follows name changes on the ProjectState. Its context menu offers a close entry that runs a new
 * CloseProjectCommand.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Zalvetor.Common.Services.Infrastructure;
using Presentation.Workspace.Command;
using Common.Resources;
using Data;

namespace Presentation.ProjectTree
{
  /// <summary>
  /// Represents the project root node in the main tree
  /// </summary>
  public class ProjectRoot : ProjectNode
  {
    public ProjectRoot(ProjectState projectState) : base(ProjectNodeType.Root, projectState.Name)
    {
      ProjectGuid = projectState.Guid;
      projectState.PropertyChanged += ProjectStateChanged;
    }

    public System.Guid ProjectGuid { get; private set; }

    protected override void ModifyContextMenu(ContextMenu contextMenu)
    {
      contextMenu.MenuItems.Add(ResourceService.GetString("GlobalClose"), (o, e) => Close());
    }

    private static void Close()
    {
      var cmd = new CloseProjectCommand();
      cmd.Run();
    }

    /// <summary>
    /// Only a change to the Name property retitles the node; sender is cast to ProjectState, so any
    /// other sender would throw.
    /// </summary>
    private void ProjectStateChanged(object sender, PropertyChangedEventArgs e)
    {
      // Title has changed
      if (e.PropertyName == "Name")
        Text = ((ProjectState) sender).Name;
    }
  }
}
