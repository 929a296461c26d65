using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Events.Tree;
using Infrastructure.Interfaces.Tree;

namespace Presentation.ViewModels.Tree
{
    /// <summary>
    /// The base node of all node categories
    /// </summary>
    public abstract class BaseRootNode : BaseNode, IRootNode
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseRootNode"/> class.
        /// </summary>
        /// <param name="projectId">The id of the project to which the root node belongs.</param>
        /// <param name="data">The data of the node</param>
        /// <param name="title">The title of the node</param>
        /// <param name="image">The image of the node</param>
        protected BaseRootNode(Guid projectId, object data, string title, string image)
            : base(projectId, data, null, title, image)
        {
            // Published from the constructor, so handlers receive the root before any derived
            // constructor has run.
            EventAggregator.GetEvent<MainTreeRootCreatedEvent>().Publish(new TreeEventArgs(this));
        }

        #endregion

        #region IRootNode

        public abstract IList<ITreeNode> GetCategoryNodes();

        public virtual ITreeNode GetNode(TreeNodeCategories nodeType, object data)
        {
            IList<ITreeNode> categoryNodes = GetCategoryNodes();

            // Only the first node of the requested category is searched.
            var categoryNode = categoryNodes.FirstOrDefault(n => n.NodeCategory == nodeType);

            if (categoryNode == null)
            {
                return null;
            }

            // handle null data
            if (data == null)
            {
                // Null data asks for the category node itself.
                return categoryNode;
            }

            if (categoryNode.Data == data)
            {
                return categoryNode;
            }

            for (int i = 0; i < categoryNode.Nodes.Count; i++)
            {
                ITreeNode treeNode = categoryNode.Nodes[i].GetNode(data);

                if (treeNode != null)
                {
                    return treeNode;
                }
            }

            return null;
        }

        #endregion
    }
}
