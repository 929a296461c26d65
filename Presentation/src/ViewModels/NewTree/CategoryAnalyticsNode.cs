/*
 * Non-openable tree category for a project's analytics, with a resource-based label and no icon,
 * holding one AnalyticsNode built in the constructor.
 */
using Common.Resources;
using Data;
using Presentation.ViewModels.Tree;

namespace Presentation.ViewModels.NewTree
{
  public class CategoryAnalyticsNode : BaseNode
  {
    #region Constructors

    public CategoryAnalyticsNode(ProjectState project, BaseNode parent) : base(project.Guid, project, parent, ResourceService.GetString("GlobalAnalytics"), null)
    {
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

    /// <summary>
    /// Returns null if Data is not a ProjectState; the constructor passes the project as Data, so
    /// it normally is one.
    /// </summary>
    public ProjectState Project
    {
      get { return Data as ProjectState; }
    }

    #endregion

    #region Private Methods

    private void BuildBasicNodes()
    {
      var project = Project;

      // Add analytics node
      Nodes.Add(new AnalyticsNode(project, this));
    }

    #endregion
  }
}
