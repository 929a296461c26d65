// Stand-in for Telerik's RadDocument, written for this project from the calls its parts make.
using System.Collections.Generic;
using System.Windows.Documents;

namespace Telerik.Windows.Documents.Model
{
    /// <summary>
    /// A document as the format providers read it: a flow document of paragraphs.
    /// </summary>
    public class RadDocument
    {
        internal RadDocument(FlowDocument flowDocument)
        {
            FlowDocument = flowDocument;
        }

        internal FlowDocument FlowDocument { get; private set; }

        /// <summary>
        /// A document with one paragraph per given line.
        /// </summary>
        internal static RadDocument FromParagraphs(IEnumerable<string> paragraphs)
        {
            var flowDocument = new FlowDocument();
            foreach (var text in paragraphs)
                flowDocument.Blocks.Add(new Paragraph(new Run(text)));
            return new RadDocument(flowDocument);
        }
    }
}
