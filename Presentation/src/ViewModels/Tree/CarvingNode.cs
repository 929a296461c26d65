/*
 * Expanded tree node in the Carving category with ImageCarvingNode as its only child; it cannot be
 * opened itself.
 */
using Common.Resources;
using Infrastructure;

namespace Presentation.ViewModels.Tree
{
    public class CarvingNode : BaseNode
    {
        public CarvingNode(Data.ProjectState projectState, BaseNode parent)
            : base(projectState.Guid, projectState, parent,
                   ResourceService.GetString("GlobalCarving"),
                   "pack://application:,,,/Presentation;component/Resources/Images/Tree/Carving.png")
        {
            IsExpanded = true;
            NodeCategory = TreeNodeCategories.Carving;
            Nodes.Add(new ImageCarvingNode(projectState, this));
        }

        public override bool CanBeOpened { get { return false; } }
    }
}
