/*
 * Declares an internal expand hook returning bool and a ProjectNode event handler.
 */
namespace WPFComponents.ProjectTree
{
    interface INotifiedNode {
        bool OnExpand ();
    }

    public delegate void NodeActionEventHandler(ProjectNode sender);
    
}
