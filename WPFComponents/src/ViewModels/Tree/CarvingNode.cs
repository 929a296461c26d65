/*
 * Fixed tree branch for a project state's carving results. It starts expanded and carries the
 * Carving category. It holds one image-carving child built from the same state, and it can never
 * be opened.
 */
using Common.Resources;
using Data;
using Infrastructure;

namespace WPFComponents.ViewModels.Tree
{
    public class CarvingNode : BaseNode
    {
        public CarvingNode(ProjectState projectState, BaseNode parent) 
            : base(projectState.Guid, projectState, parent, ResourceService.GetString("GlobalCarving"), "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Carving.png")
        {
            IsExpanded = true;
            NodeCategory = TreeNodeCategories.Carving;
            Nodes.Add(new ImageCarvingNode(projectState, this));
        }

        public override bool CanBeOpened
        {
            get { return false; }
        }
    }
}
