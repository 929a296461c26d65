// Stand-in for Telerik's DOCX format provider, written for this project from the calls its parts
// make.
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.FormatProviders.OpenXml.Docx
{
    /// <summary>
    /// Reads the text of a Word (OOXML) document's main part, one paragraph per w:p; tabs and
    /// breaks are kept, formatting is not.
    /// </summary>
    public class DocxFormatProvider : IDocumentFormatProvider
    {
        private static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        public RadDocument Import(byte[] input)
        {
            using (var package = Package.Open(new MemoryStream(input), FileMode.Open, FileAccess.Read))
            {
                var part = package.GetPart(new Uri("/word/document.xml", UriKind.Relative));
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                XDocument document;
                using (var reader = XmlReader.Create(part.GetStream(FileMode.Open, FileAccess.Read), settings))
                {
                    document = XDocument.Load(reader);
                }
                return RadDocument.FromParagraphs(document.Descendants(W + "p").Select(ParagraphText));
            }
        }

        private static string ParagraphText(XElement paragraph)
        {
            var text = new StringBuilder();
            foreach (var element in paragraph.Descendants())
            {
                if (element.Name == W + "t")
                    text.Append(element.Value);
                else if (element.Name == W + "tab")
                    text.Append('\t');
                else if (element.Name == W + "br" || element.Name == W + "cr")
                    text.Append('\n');
            }
            return text.ToString();
        }
    }
}
