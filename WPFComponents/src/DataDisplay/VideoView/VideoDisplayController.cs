/*
 * Plays a data file in the video view. Display acts only on DataFileItem payloads, and a zero-size
 * file produces a message. Otherwise FileSaveService supplies a file path for the node, and for
 * ReplaceAll requests with a non-empty path, that path goes to the view and ContentSet turns true.
 * CanDisplay accepts every request.
 */
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.Services.FileSave;
using Logic.Services.Media;
using Plugins;
using Services.JumpService;
using Services.Messages;
using WPFComponents.Core;
using DisplayAttribute = WPFComponents.Core.DataDisplayerAttribute;

namespace WPFComponents.DataDisplay.VideoView
{
    [Display(typeof(VideoDisplayViewContent), 4, "Video")]
    internal class VideoDisplayController : AbstractController<VideoDisplayViewContent>, IDataDisplayer
    {
        public void Display(IDataContent dataContent, DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            var dataFileItem = dataContent.Data as DataFileItem;

            if (dataFileItem != null)
            {
                if (dataFileItem.Node.Size == 0)
                {
                    MessageService.Show("The file which you request to run does not contain any data in it");
                    return;
                }
                // The path is requested before the display method is checked, so other display
                // methods still reach this call.
                string path = FileSaveService.EnsureDataInTempFile(dataFileItem.Node, "ExternalOpen");
                if (!string.IsNullOrEmpty(path) && displayMethod == DisplayMethod.ReplaceAll)
                {
                    ViewContent.SetVideo(path);
                    ContentSet = true;
                }
            }
        }

        public bool ContentSet { get; private set; }

        public TryJumpResultArgs CanDisplay(IDataContent dataContent, DisplayMethod displayMethod)
        {
            return TryJumpResultArgs.Ok;
        }
    }
}
