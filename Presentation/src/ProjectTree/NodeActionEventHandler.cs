/*
 * Callback signature for reporting an action performed on a ProjectNode.
 */
namespace Presentation.ProjectTree
{
    public delegate void NodeActionEventHandler(ProjectNode sender);
}
