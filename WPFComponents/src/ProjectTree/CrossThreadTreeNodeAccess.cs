/*
 * Extension methods on TreeNode for expanding, collapsing, text and image indexes. The two
 * image-index getters check WorkspaceManager.InvokeRequired. When it is true, they pass themselves
 * and the node to WorkspaceManager.SafeThreadFunction and return its result. Otherwise they read
 * the node's property directly.
 */
using System.Windows.Forms;
using WPFComponents.Workspace;

namespace WPFComponents.ProjectTree
{
    internal static class CrossThreadTreeNodeAccess
    {
        public static void SafeExpand(this TreeNode treeNode)
        {
        }

        public static void SafeExpandAll(this TreeNode treeNode)
        {
        }

        public static void SafeCollapse(this TreeNode treeNode)
        {
        }

        public static void SafeText(this TreeNode treeNode, string text)
        {
        }

        public static string SafeText(this TreeNode treeNode)
        {
            return treeNode.Text;
        }

        public static void SafeImageIndex(this TreeNode treeNode, int imageIndex)
        {
        }

        public static int SafeImageIndex(this TreeNode treeNode)
        {
            // The delegate handed over is this same method, so any call made through it repeats
            // the InvokeRequired check before ImageIndex is read.
            if (WorkspaceManager.InvokeRequired)
            {
                return WorkspaceManager.SafeThreadFunction<TreeNode, int>(SafeImageIndex, treeNode);
            }
            return treeNode.ImageIndex;
        }

        public static void SafeSelectedImageIndex(this TreeNode treeNode, int imageIndex)
        {
        }

        public static int SafeSelectedImageIndex(this TreeNode treeNode)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                return WorkspaceManager.SafeThreadFunction<TreeNode, int>(SafeSelectedImageIndex, treeNode);
            }
            return treeNode.SelectedImageIndex;
        }
    }
}
