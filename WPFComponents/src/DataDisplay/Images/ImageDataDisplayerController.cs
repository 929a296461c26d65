/*
 * Image data displayer registered with its view type through the DataDisplayer attribute. It shows
 * a DataFileItem in the image view on data change and ignores other display methods. CanDisplay
 * accepts every content, so all filtering happens in Display.
 */
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.Services.Media;
using WPFComponents.Core;
using Services.JumpService;

namespace WPFComponents.DataDisplay.Images
{
    [DataDisplayer(typeof(ImageDataDisplayerViewContent), 1.2, "Image")]
    internal class ImageDataDisplayerController : AbstractController<ImageDataDisplayerViewContent>, IDataDisplayer
    {
        #region Implementation of IDataDisplayer
        public void Display(IDataContent dataContent, DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            var image = dataContent.Data as DataFileItem;
            // Selection changes and data that is not a DataFileItem are ignored; ContentSet stays
            // false until a first image is shown.
            if (image != null && displayMethod == DisplayMethod.DataChange)
            {
                ViewContent.SetImage(image);
                ContentSet = true;
            }
        }

        /// <summary>
        /// Set to true on the first shown image and not cleared anywhere in this class.
        /// </summary>
        public bool ContentSet
        {
            get;
            private set;
        }

        public TryJumpResultArgs CanDisplay(IDataContent dataContent, DisplayMethod displayMethod)
        {
            return TryJumpResultArgs.Ok;
        }
        #endregion
    }
}
