/*
 * Expanded, non-openable tree category for a project's dump. At construction it builds five child
 * nodes: extraction summary, device info, images, memory ranges and file systems.
 */
using Common.Resources;
using Data;
using Presentation.ViewModels.Tree;

namespace Presentation.ViewModels.NewTree
{
  public class CategoryDumpNode : BaseNode
  {
    #region Constructors

    public CategoryDumpNode(ProjectState project, BaseNode parent) : base(project.Guid, project, parent, ResourceService.GetString("GlobalDump"), "pack://application:,,,/Presentation;component/Resources/Images/Tree/Project.png")
    {
      // Set before the children are built, so the category opens expanded.
      IsExpanded = true;
      BuildBasicNodes();
    }

    #endregion

    #region Overridden Methods

    public override bool CanBeOpened
    {
      get { return false; }
    }

    #endregion

    #region Properties

    public ProjectState Project
    {
      get { return Data as ProjectState; }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Children are added in this order, and the last four read from project.DataStore; a null
    /// DataStore throws NullReferenceException here, during construction.
    /// </summary>
    private void BuildBasicNodes()
    {
      var project = Project;

      // Add extraction summary node
      Nodes.Add(new ExtractionSummaryNode(project, this));

      // Add device info node
      Nodes.Add(new DeviceInfoNode(ProjectId, project.DataStore.DeviceInfo, this));

      // Add images node
      Nodes.Add(new ImagesNode(ProjectId, project.DataStore.Images, this));

      // Add memory ranges node
      Nodes.Add(new MemoryRangesNode(ProjectId, project.DataStore.MemoryRanges, this));

      // Add file systems node
      Nodes.Add(new FileSystemsNode(ProjectId, project.DataStore.FileSystems, this));
    }

    #endregion
  }
}
