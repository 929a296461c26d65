/*
 * Groups carving results under a node with the localized carving label; the constructor adds one
 * carved-images child for the same project and expands at once.
 */
using Data;

namespace WPFComponents.ProjectTree
{
    internal class ProjectCarving : ProjectNode
    {
        protected ProjectState ProjectState { get; private set; }

        public ProjectCarving(ProjectState projectState) :
            base(ProjectNodeType.Carving, Common.Resources.ResourceService.GetString("GlobalCarving"))
        {
            this.ProjectState = projectState;            
            ProjectCarvingImages carvingImages = new ProjectCarvingImages(projectState);
            Nodes.Add(carvingImages);

            Expand();
        }    
    }    
}
