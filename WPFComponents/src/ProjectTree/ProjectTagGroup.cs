/*
 * Tree node for one tag group. The group name is stored as MediaType and the caption shows its
 * localized form, with a file count in parentheses once the caption is refreshed.
 */
using System.Windows.Forms;
namespace WPFComponents.ProjectTree
{
    internal class ProjectTagGroup : ProjectFileNode
    {
        public ProjectTagGroup(string groupName)
            : base(ProjectNodeType.TagGroup, string.Empty)
        {
            MediaType = groupName;
            Text = LocalizedMediaType;
        }

        protected override void RefreshCaption()
        {
            Text = FormatNodeName();
        }

        private string FormatNodeName()
        {
            // For example, three file nodes give the localized name followed by " (3)", and zero
            // file nodes give the name alone.
            return string.Format("{0}{1}", LocalizedMediaType, FileNodes.Count > 0 ? string.Format(" ({0})", FileNodes.Count) : "");
        }

        protected override void ModifyContextMenu(ContextMenu contextMenu)
        {
        }
    }
}
