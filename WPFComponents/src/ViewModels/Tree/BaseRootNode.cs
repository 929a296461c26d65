/*
 * Base for the tree's root nodes. Its constructor publishes MainTreeRootCreatedEvent carrying the
 * new root, before any derived constructor body has run. GetNode picks the first category node
 * from GetCategoryNodes whose NodeCategory matches. With null data it returns that category node;
 * otherwise it returns the category node if its Data matches, or the first hit from asking each
 * direct child's GetNode.
 */
using System;
using System.Linq;
using Infrastructure;
using Infrastructure.Events.Tree;
using Infrastructure.Interfaces.Tree;

namespace WPFComponents.ViewModels.Tree
{
    public abstract class BaseRootNode : BaseNode, IRootNode
    {
        protected BaseRootNode(Guid projectId, object data, string title, string image)
            : base(projectId, data, null, title, image)
        {
            EventAggregator.GetEvent<MainTreeRootCreatedEvent>().Publish(new TreeEventArgs(this));
        }

        public virtual ITreeNode GetNode(TreeNodeCategories nodeType, object data)
        {
            var categoryNodes = GetCategoryNodes();
            var categoryNode = categoryNodes.FirstOrDefault(n => n.NodeCategory == nodeType);

            //Category/rootNode node not found
            if (categoryNode == null)
                return null;

            //No item required, return the category node
            if (data == null)
                return categoryNode;

            //Check if category node
            if (categoryNode.Data == data)
                return categoryNode;

            //Look for data in childs
            for (int i = 0; i < categoryNode.Nodes.Count; i++)
            {
                // Children are asked in order, so when several could match, the earliest child's
                // result wins.
                ITreeNode node = categoryNode.Nodes[i].GetNode(data);
                if (node != null)
                    return node;
            }

            return null;
        }
    }
}
