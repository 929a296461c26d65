/*
 * Shows a video for a data item by writing the item's node to a temporary file and handing that
 * file path to the view content. Empty nodes are rejected with a message before any file is
 * written. ContentSet records whether a video was actually loaded.
 */
using Data;
using Infrastructure;
using Infrastructure.DataViewing.Utils;
using Infrastructure.Interfaces.Data;
using Logic.Services.FileSave;
using Logic.Services.Media;
using Presentation.Core;
using Presentation.DataReceiving.ActiveFileItems;
using Presentation.Resources;
using Services;
using Services.Messages;
using DisplayMethod = Infrastructure.DisplayMethod;

namespace Presentation.DataDisplay.VideoView
{
    [DataDisplayer(typeof(VideoDisplayViewContent), 4, new[] { "Video" })]
    class VideoDisplayController : AbstractController<VideoDisplayViewContent>, IDataDisplayer
    {
        public bool ContentSet { get; private set; }

        public void Display(IDataContent dataContent, DisplayMethod displayMethod)
        {
            // Data that is not a DataFileItem is ignored, and ContentSet stays unchanged.
            var dataFileItemNode = dataContent.Data as DataFileItem;
            if (dataFileItemNode != null)
            {
                // A zero-size node stops here, before FileSaveService is called.
                if (dataFileItemNode.Node.Size == 0)
                {
                    MessageService.Show("The file which you request to run does not contain any data in it");
                    return;
                }
                var path = FileSaveService.EnsureDataInTempFile(dataFileItemNode.Node, "ExternalOpen");
                // The temp file is still prepared for non-Main display methods, but only Main
                // passes its path to the view.
                if (!string.IsNullOrEmpty(path) && displayMethod == DisplayMethod.Main)
                {
                    ViewContent.SetVideo(path);
                    ContentSet = true;
                }
            }
        }
    }
}
