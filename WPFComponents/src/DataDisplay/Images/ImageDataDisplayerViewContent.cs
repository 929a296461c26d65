/*
 * View that uses an ImageViewer as its content and shows a DataFileItem's image, together with its
 * node's absolute path when it has a node.
 */
using Common.Resources;
using Logic.Services.Media;
using WPFComponents.Core;
using WPFComponents.ImageViewer;

namespace WPFComponents.DataDisplay.Images
{
    internal class ImageDataDisplayerViewContent : AbstractViewContent<ImageDataDisplayerController>
    {
        #region Fields

        private readonly ImageViewer.ImageViewer _viewer;

        #endregion

        public ImageDataDisplayerViewContent()
        {
            Title = ResourceService.GetString("ClientDataDisplayImageDataDisplayImageView");
            _viewer = new ImageViewer.ImageViewer();
            Content = _viewer;
        }

        /// <summary>
        /// Empty override, so base.Initialize is not run for this view.
        /// </summary>
        public override void Initialize()
        {
        }

        internal void SetImage(DataFileItem image)
        {
            _viewer.Source = image.Image;
            // Without a node the previous StatusPath is kept, so it can still show an earlier
            // image's path.
            if (image.Node != null)
            {
                _viewer.StatusPath = image.Node.AbsolutePath;
            }
        }
    }
}
