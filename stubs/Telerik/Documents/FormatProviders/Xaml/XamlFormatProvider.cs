// Stand-in for Telerik's XAML format provider, written for this project from the calls its parts
// make.
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.FormatProviders.Xaml
{
    /// <summary>
    /// Reads the text of a XAML document, one paragraph per Paragraph element (or the whole text
    /// when there is none). The XAML is read as plain XML and never instantiated, so a file cannot
    /// make objects run.
    /// </summary>
    public class XamlFormatProvider : IDocumentFormatProvider
    {
        public RadDocument Import(byte[] input)
        {
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            XDocument document;
            using (var reader = XmlReader.Create(new MemoryStream(input), settings))
            {
                document = XDocument.Load(reader);
            }

            var paragraphs = document.Descendants().Where(e => e.Name.LocalName == "Paragraph").Select(e => e.Value).ToList();
            if (paragraphs.Count == 0 && document.Root != null)
                paragraphs.Add(document.Root.Value);
            return RadDocument.FromParagraphs(paragraphs);
        }
    }
}
