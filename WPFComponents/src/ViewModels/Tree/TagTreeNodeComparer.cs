using System;
using System.Collections.Generic;
using Infrastructure.Interfaces.Tree;

namespace WPFComponents.ViewModels.Tree
{
    /// <summary>
    /// Tag comparer
    /// </summary>
    internal class TagTreeNodeComparer : Comparer<ITreeNode>
    {
        /// <summary>
        /// Tag comparison (in order to put "Uncategorized" to the end)
        /// </summary>
        public override int Compare(ITreeNode x, ITreeNode y)
        {
            //put uncategorized node to the end
            if (((TagNode) x).MediaType == "Uncategorized")
                return 1;
            if (((TagNode)y).MediaType == "Uncategorized")
                return -1;

            return x.CompareTo(y);
        }
    }
}
