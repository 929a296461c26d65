/*
 * Root node listing the project's images as ImageNode children, one per collection item added
 * through OnAddItem. It is never openable and always reports itself as not empty.
 */
using System;
using System.Windows.Controls;
using Common.Resources;
using Data.Store;
using Infrastructure;

namespace WPFComponents.ViewModels.Tree
{
    public class ImagesNode : BaseCollectionNode
    {
        public ImagesNode(Guid projectId, ImageCollection imageCollection, BaseNode parent)
            : base(
                projectId, imageCollection, parent, ResourceService.GetString("GlobalProjectImages"),
                "pack://application:,,,/WPFComponents;component/Resources/images.png")
        {
            Collection = imageCollection;
            IsCountVisible = false;
            NodeCategory = TreeNodeCategories.Images;
        }

        public override bool CanBeOpened
        {
            get { return false; }
        }

        public override bool IsEmpty
        {
            get { return false; }
        }

        /// <summary>
        /// Each item must be a Data.Files.Image, or the cast throws InvalidCastException.
        /// </summary>
        protected override bool OnAddItem(object newItem)
        {
            AddNode(new ImageNode(ProjectId, this, (Data.Files.Image) newItem));
            return true;
        }
    }
}
