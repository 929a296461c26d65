/*
 * Shows a data file in the text view. Display ignores the display method and acts only on
 * DataFileItem payloads. A zero-size file produces a message and returns; otherwise the item
 * becomes the viewer's source and ContentSet turns true. CanDisplay accepts every request.
 */
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.Services.Media;
using Plugins;
using Services.JumpService;
using Services.Messages;
using WPFComponents.Core;
using DisplayAttribute = WPFComponents.Core.DataDisplayerAttribute;

namespace WPFComponents.DataDisplay.TextView
{
    [Display(typeof(TextDisplayViewContent), 1, "Text")]
    internal class TextDisplayController : AbstractController<TextDisplayViewContent>, IDataDisplayer
    {
        public void Display(IDataContent dataContent, DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            var dataFileItem = dataContent.Data as DataFileItem;

            if (dataFileItem != null)
            {
                // The size check comes first so an empty file never reaches the viewer and
                // ContentSet keeps its previous value.
                if (dataFileItem.Node.Size == 0)
                {
                    MessageService.Show("The file which you request to open does not contain any data in it");
                    return;
                }
                ViewContent.SetSource(dataFileItem);
                ContentSet = true;
            }
        }

        public bool ContentSet { get; private set; }

        public TryJumpResultArgs CanDisplay(IDataContent dataContent, DisplayMethod displayMethod)
        {
            return TryJumpResultArgs.Ok;
        }
    }
}
