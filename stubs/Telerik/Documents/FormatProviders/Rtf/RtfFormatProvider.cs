// Stand-in for Telerik's RTF format provider, written for this project from the calls its parts
// make: the framework's own RTF reader fills the flow document.
using System.IO;
using System.Windows;
using System.Windows.Documents;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.FormatProviders.Rtf
{
    public class RtfFormatProvider : IDocumentFormatProvider
    {
        public RadDocument Import(byte[] input)
        {
            var flowDocument = new FlowDocument();
            new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd).Load(new MemoryStream(input), DataFormats.Rtf);
            return new RadDocument(flowDocument);
        }
    }
}
