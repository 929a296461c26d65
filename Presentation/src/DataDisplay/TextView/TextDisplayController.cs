/*
 * Text displayer registered for TextDisplayViewContent: it accepts only DataFileItem content,
 * refuses empty files with a message, and otherwise hands the item to the view.
 */
using Services.Messages;
using Presentation.Core;
using Logic.Services.Media;
using Infrastructure;
using Infrastructure.Interfaces.Data;

namespace Presentation.DataDisplay.TextView
{
    [DataDisplayer(typeof(TextDisplayViewContent), 1, "Text")]
    internal class TextDisplayController : AbstractController<TextDisplayViewContent>, IDataDisplayer
    {
        #region Implementation of IDataDisplayer

        public void Display(IDataContent dataContent, DisplayMethod displayMethod)
        {
            var dataFileItem = dataContent.Data as DataFileItem;

            if (dataFileItem != null)
            {
                // A zero-size file shows a message and leaves ContentSet unchanged, so the view
                // gets no source.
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

        #endregion
    }
}
