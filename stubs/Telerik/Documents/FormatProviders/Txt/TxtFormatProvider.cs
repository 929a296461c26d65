// Stand-in for Telerik's plain-text format provider, written for this project from the calls its
// parts make.
using System.IO;
using System.Text;
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.FormatProviders.Txt
{
    /// <summary>
    /// Plain text, one paragraph per line. Bytes are read as UTF-8 unless a byte order mark names
    /// another encoding.
    /// </summary>
    public class TxtFormatProvider : IDocumentFormatProvider
    {
        public RadDocument Import(byte[] input)
        {
            using (var reader = new StreamReader(new MemoryStream(input), Encoding.UTF8, true))
            {
                return RadDocument.FromParagraphs(reader.ReadToEnd().Replace("\r\n", "\n").Split('\n'));
            }
        }
    }
}
