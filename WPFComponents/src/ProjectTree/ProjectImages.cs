/*
 * Collection node listing project images, with one ProjectImage child for each Image in the
 * observable list. A removed Image is matched to the child whose Image is that object.
 */
using Data.Files;
using Data.Tags;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Utils.Collections;

namespace WPFComponents.ProjectTree
{
    internal class ProjectImages : ProjectCollectionNode<ProjectImage, Image>
    {
        public ProjectImages(ObservableList<Image> imageCollection)
            : base(imageCollection, ProjectNodeType.ImageCollection, Common.Resources.ResourceService.GetString("GlobalProjectImages"), true)
        {
        }

        protected override bool RemoveFilter(ProjectImage node, Image image)
        {
            return node.Image == image;
        }
    }
}
