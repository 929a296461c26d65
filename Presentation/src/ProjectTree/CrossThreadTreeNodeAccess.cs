/*
 * Extension methods on WinForms TreeNode. The two image index getters check
 * WorkspaceManager.InvokeRequired; when it is set, they pass themselves and the node to
 * WorkspaceManager.SafeThreadFunction and return its result. Otherwise they read the property
 * directly.
 */
using System.Windows.Forms;
using Presentation.Workspace;

namespace Presentation.ProjectTree
{
    static class CrossThreadTreeNodeAccess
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

        /// <summary>
        /// The text getter makes no thread check and reads Text on the calling thread.
        /// </summary>
        public static string SafeText(this TreeNode treeNode)
        {
            return treeNode.Text;
        }

        public static void SafeImageIndex(this TreeNode treeNode, int imageIndex)
        {
        }

        public static int SafeImageIndex(this TreeNode treeNode)
        {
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
