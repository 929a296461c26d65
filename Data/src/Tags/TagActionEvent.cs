/*
 * A Prism event carrying a tag action on a file-system node, stamped with the owning project's
 * Guid.
 */
namespace Data.Tags
{
    using System;
    using Data.Files;
    using Microsoft.Practices.Prism.Events;

    public class TagActionEvent : CompositePresentationEvent<TagActionEventArgs>
    {
    }

    public class TagActionEventArgs
    {
        public TagActionEventArgs(Node node, string tag, TagAction action)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // The project id is taken once through the node's file system, data store and project
            // state, so each link in that chain must be non-null here.
            ProjectId = node.FileSystem.DataStore.ProjectState.Guid;
            Node = node;
            Tag = tag;
            Action = action;
        }

        public Guid ProjectId { get; private set; }

        public Node Node { get; private set; }

        public string Tag { get; private set; }

        public TagAction Action { get; private set; }
    }
}
